using UnityEngine;
using System.Collections.Generic;
using Paths;
using Utils;

namespace Actors {
	
	[SelectionBase]
	public class EnemyPath : Enemy {

		/// <summary>
		/// Children named dot1, dot2 and so on become the path's dots.
		/// </summary>
		const string DOT_PREFIX = "dot";

		public float endPause = .5f;
		public float midPause = 0;
		public bool closePath = false;
		public LineRenderer linePrefab;

		PathMgr pathMgr;
		List<PathDot> dots;

		/// <summary>
		/// Builds a path from numbered child dots and sends every block along it. Each dot is
		/// snapped to the corners of a square of half the track length, using MathUtils2.Sign of
		/// its coordinates. Each block's follower then gets the speed, reverse mode, pauses and,
		/// from variant 3 up, rotation.
		/// </summary>
		public override void Init() {
			base.Init();
			// Set before RandomizeSpeed, so the multiplier scales 200 rather than the inspector
			// value.
			speed = 200;
			RandomizeSpeed();

			dots = new List<PathDot>();
			pathMgr = gameObject.AddComponent<PathMgr>();
			pathMgr.linePrefab = linePrefab;
			linePrefab.endColor = linePrefab.startColor = GameMgr.instance.theme.enemyPath;
			Transform t;
			int i = 1;
			//Insert dots: first, mid, last
			while (true) {
				// Stops at the first missing index, so a gap in the numbering ends the list.
				t = transform.Find(DOT_PREFIX+i);
				if (t != null) {
					float x = GameMgr.instance.trackLength / 2 * MathUtils2.Sign(t.localPosition.x);
					float y = GameMgr.instance.trackLength / 2 * MathUtils2.Sign(t.localPosition.y);
					t.localPosition = new Vector3(x, y, 0);
					t.localScale = new Vector3(.5f, .5f, 1);
					t.gameObject.GetComponent<SpriteRenderer>().color = GameMgr.instance.theme.enemyPath;
					PathDot d = t.gameObject.GetComponent<PathDot>();
					if (d == null) {
						d = t.gameObject.AddComponent<PathDot>();
					}
					// On a closed path with no mid pause, the dot sprites are hidden.
					if (midPause <= 0 && closePath) {
						SpriteRenderer dotSr = t.gameObject.GetComponent<SpriteRenderer>();
						if (dotSr) {
							dotSr.enabled = false;
						}
					}
					dots.Add(d);
				}
				else {
					break;
				}
				i++;
			}

			// Runs after the dots are placed and before the PathMgr gets the container.
			FlipOrTranslate();

			pathMgr.AddContainer(gameObject);
			if (closePath) {
				pathMgr.Close();
			}
			pathMgr.linePrefab.loop = closePath;
			foreach (EnemyBlock block in blocks) {
				PathFollower pf = block.AddPath(pathMgr);
				pf.speed = speed;
				pf.reverse = true;
				pf.endPause = endPause;
				pf.midPause = midPause;
				//rotating
				if (variant >= 3) {
					pf.rotSpeed = 180;
					pf.rotPhase = 90;
				}
			}
		}

		//pause or resume block pathfollowers
		public override void Pause(bool on) {
			// Pausing only disables the block followers; the base Enemy.Pause does nothing.
			foreach (EnemyBlock block in blocks) {
				block.pf.enabled = !on;
			}
		}

		public override void SetPhase(float phase) {
			// A zero or negative phase leaves the blocks where AddPath put them.
			if (phase <= 0) {
				return;
			}
			EnemyBlock[] blocks = GetComponentsInChildren<EnemyBlock>();
			foreach (EnemyBlock b in blocks) {
				b.SetPhase(phase);
			}
		}
	}
}
