/*
 * Moves a ball along a path and lets it join a player, chain to other balls and finish at the end
 * of the line. Each ball owns a PathFollower and a trigger collider sized from its graphic. When
 * two balls touch, the one that already has a player shares it with the other, and the two
 * followers are linked. SetPlayer keeps the Player's ball list in step through OnBallPlayer. When
 * the ball passes the line end, its path and collider are dropped and BallEndAnim flies it to the
 * coin counter; the ball marked isLast then wins the game.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Paths;
using Utils;

namespace Actors {
	///An orbiting ball that is promoted to "player" when next to another player ball
	public class Ball : GObject {
		/// <summary>
		/// Shared by every Ball and never reset here, so ids count up from 1 across the whole run.
		/// </summary>
		static int ballCounter = 0;

		public ParticleSystem killPS;
		public GameObject graph;

		[HideInInspector]
		public Player player;
		[HideInInspector]
		public float radius;
		[HideInInspector]
		public bool isLast;
		[HideInInspector]
		public int id;

		CircleCollider2D circleCollider;
		Rigidbody2D rb;
		BallEndAnim ballEndAnim;

		public Ball() {
			orientToPath = false;
		}
		public override void Init() {
			base.Init();
			EnableTrace();
			id = ++ballCounter;
			name = "ball_" + id;
			Text txt = GetComponentInChildren<Text>();
			if (txt != null) {
				txt.text = id.ToString();
			}
			
			// Half the graphic's width times its x scale; the follower and the collider both use
			// this, so contact matches the drawn size.
			radius = Util.GetSize(graph, true).x / 2 * graph.transform.localScale.x;
			color = GameMgr.instance.theme.inactivePlayer;
			pf = gameObject.AddComponent<PathFollower>();
			pf.PutAtDot(dot, .5f);
			pf.onPathEnd += OnPathEnd;
			pf.radius = radius;
			rb = AddRigidBody();
			circleCollider = gameObject.AddComponent<CircleCollider2D>();
			circleCollider.isTrigger = true;
			circleCollider.radius = radius;
			ballEndAnim = gameObject.GetComponent<BallEndAnim>();
			ballEndAnim.enabled = false;
		}

		/// <summary>
		/// A positive overlap is treated as running past the line end; zero or less is treated as
		/// hitting the line start.
		/// </summary>
		void OnPathEnd(float overlap) {
			if (overlap > 0) {
				pf.RemovePrev();
				if (player != null) {
					player.OnBallLineEnd(this);
				}
				// From here on the ball no longer collides or follows the path, and BallEndAnim
				// alone moves it.
				Destroy(circleCollider);
				circleCollider = null;
				Destroy(pf);
				pf = null;
				Transform tgt = ScreenMgr.instance.inGame.coinCounter.transform;
				// Uses the "Pict" child as the flight target when it exists, otherwise the counter
				// itself.
				Transform tgt1 = tgt.Find("Pict");
				if (tgt1 != null) {
					tgt = tgt1;
				}
				ballEndAnim.SetTarget(tgt);
				ballEndAnim.onTargetReached += OnCoin;
			}
			else {
				if (player != null) {
					player.OnBallLineBegin(this);
					pf.UpdateNexts();
				}
			}
		}

		void OnCoin() {
			GameMgr.instance.OnCoin();
			if (isLast) {
				GameMgr.instance.Win();
			}
		}

		public void SetPlayer(Player p) {
			// Covers the case where both are null, so the detach branch below always has a current
			// player to notify before clearing it.
			if (player == p) {
				Trace("already player");
				return;
			}
			if (p != null) {
				player = p;
				color = GameMgr.instance.theme.activePlayer;
				player.OnBallPlayer(this, true);
			} else {
				color = GameMgr.instance.theme.inactivePlayer;
				player.OnBallPlayer(this, false);
				player = null;
			}
		}

		void OnTriggerEnter2D(Collider2D col) {
			GObject obj = col.gameObject.GetComponent<GObject>();
			if (obj != null) {
				// Hands the contact to the other object with this ball as the hitter: an
				// EnemyBlock destroys the ball, and another Ball links with it.
				obj.OnCollision(this, col);
			}
		}
		
		public override void OnCollision(GObject obj, Collider2D col) {
			if (obj is Ball) {
				CollideBall((Ball)obj);
			}
		}

		protected void CollideBall(Ball ball) {
			// Balls that are already neighbours are skipped, so repeated trigger contacts do not
			// relink them.
			if (pf.next == ball.pf || pf.prev == ball.pf) {
				return;
			}
			if (player == null && ball.player == null) {
				Debug.LogWarning("strange, no ball is player?");
				return;
			}
			if (player) {
				ball.SetPlayer(player);
			}
			else {
				SetPlayer(ball.player);
			}
			Ball prevBall = this;
			Ball nextBall = ball;
			// The lower ball becomes prev; for example, with this ball at y=50 and the other at
			// y=20, the other is prev and this one is next.
			if (prevBall.transform.position.y > nextBall.transform.position.y) {
				prevBall = ball;
				nextBall = this;
			}

			prevBall.pf.SetNext(nextBall.pf);
			// Every ball already chained after nextBall also adopts the shared player.
			if (nextBall.pf.next) {
				nextBall.ForEachNextBalls(delegate(Ball b) {
					b.SetPlayer(player);
				});
			}
		}

		void ForEachNextBalls(Action<Ball> fun) {
			PathFollower pf1 = pf.next;
			while (pf1) {
				Ball b = pf1.gameObject.GetComponent<Ball>();
				if (b != null) {
					fun(b);
				}
				// Steps through the chain through each ball's follower until a follower has no
				// next.
				pf1 = b.pf.next;
			}
		}

		public override void Destroy() {
			// Unlinks both neighbours before the player is told, so the chain is already cut when
			// the player chooses a new main ball.
			pf.SetNext(null);
			if (pf.prev) {
				pf.prev.SetNext(null);
			}
			if (player) {
				player.OnBallKilled(this);
			}
			CreatePS(killPS, GameMgr.instance.theme.inactivePlayer);
			Destroy(gameObject);
		}
	}
}
