using UnityEngine;
using Paths;

namespace Actors {
	[SelectionBase]
	//EnemyBlock leaves a trail of segment. EnemyRot just warps it around on one side rather than follower a path
	public class EnemyRot : Enemy {

		float phase = 0;
		float angle;

		public override void Init() {
			base.Init();

			RandomizeSpeed();

			FlipOrTranslate();
			
			LineRenderer[] lrs = gameObject.GetComponentsInChildren<LineRenderer>();
			foreach (LineRenderer lr in lrs) {
				lr.gameObject.transform.parent = transform.parent;
				lr.startColor = lr.endColor = GameMgr.instance.theme.enemyPath;
			}
		}

		public override void SetPhase(float p) {
			// Turns a phase fraction into degrees (1 becomes a full turn), as Euler reads them.
			this.phase = p * 360;
		}

		void Update() {
			// speed is in degrees per second; flipX reverses the direction.
			angle += GameMgr.deltaTime * speed;
			transform.localRotation = Quaternion.Euler(0, 0, flipX * angle + phase);
		}
	}
}
