/*
 * One block of an Enemy: it moves on a PathFollower, leaves a trail and destroys any Ball that
 * touches it. EnemyPath gives each block its follower through AddPath; the trail is cleared after
 * each pause and copied into a fresh trail at each path end.
 */
using UnityEngine;
using Paths;

namespace Actors {
	//Indivisual blocks forming an Enemy 
	public class EnemyBlock : GObject {

		[HideInInspector]
		public Enemy owner;

		public override void Init() {
			base.Init();
			if (tr == null) {
				// A trail is only created when none is set yet, with its width scaled to the
				// block.
				tr = Instantiate(GameMgr.instance.enemyTrailPrefab, gameObject.transform).GetComponentInChildren<TrailRenderer>();
				tr.widthMultiplier = 80 * transform.localScale.x;
			}
			color = GameMgr.instance.theme.enemySlow;
		}

		public override void SetPhase(float phase) {
			if (pf != null) {
				// Integer Random.Range excludes its upper bound, so the last two dots are never
				// picked. MoveBy(0) applies the new position, then the trail is cleared to avoid a
				// streak from the old spot.
				int r = Random.Range(0, pf.path.dotList.Count - 2);
				pf.PutAtDot(pf.path.dotList[r], phase);
				pf.MoveBy(0);
				onPathFollowPauseEnd();
			}
		}

		public void UpdateSpeed(float speedMult) {
			//scale a bit to express faster speed
			if (speedMult > 1) {
				// The block and its trail shrink by the inverse of the multiplier; for example, 2
				// gives half size.
				float s = 1 / speedMult;
				transform.localScale = new Vector3(s * transform.localScale.x, s * transform.localScale.y, 1);
				if (tr != null) {
					tr.widthMultiplier *= s;
				}
			}
			// A multiplier of 1.5 gives a colour halfway between slow and fast; 2 gives the full
			// fast colour.
			color = Color.Lerp(GameMgr.instance.theme.enemySlow, GameMgr.instance.theme.enemyFast, speedMult - 1);

		}

		public void ReverseTrail(float overlap) {
			if (tr == null) {
				return;
			}
			// The old trail is moved up to the parent, so it stays where it was drawn and destroys
			// itself. A new trail takes over with the same width and colours.
			tr.gameObject.transform.parent = gameObject.transform.parent;
			tr.autodestruct = true;
			float w = tr.widthMultiplier;
			Color sc = tr.startColor;
			Color ec = tr.endColor;
			tr = Instantiate(GameMgr.instance.enemyTrailPrefab, gameObject.transform).GetComponentInChildren<TrailRenderer>();
			tr.widthMultiplier = w;
			tr.startColor = sc;
			tr.endColor = ec;

			tr.name = "trail";
		}

		//EnemyPath will call AddPath for each EnemyBlock child
		public PathFollower AddPath(PathMgr pathMgr) {
			// Follows the path from 0. Pause ends clear the trail and path ends swap it.
			pf = gameObject.AddComponent<PathFollower>();
			pf.onPauseEnd += onPathFollowPauseEnd;
			pf.onPathEnd += ReverseTrail;
			pf.Follow(pathMgr, 0);
			return pf;
		}

		public override void OnCollision(GObject obj, Collider2D col) {
			if (obj is Ball) {
				Ball ball = (Ball)obj;
				ball.Destroy();
			}
		}

		void onPathFollowPauseEnd() {
			if (tr != null) {
				tr.Clear();
			}
		}
	}
}
