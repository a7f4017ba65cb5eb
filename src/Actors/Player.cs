/*
 * Controls the set of balls that belong to the player. It moves only mainBall, always the lowest
 * ball, by the input speed, and keeps the camera on it. mainBall must be assigned before Init,
 * which moves it back a quarter of the track; Start then makes it a player ball. Losing every ball
 * to kills ends the game. Balls finishing the line switch the input to auto mode, and the one that
 * empties the list is marked isLast so its coin wins.
 */
using UnityEngine;
using Utils;
using System;
using System.Collections.Generic;

namespace Actors {
	public class Player : GObject {

		public ParticleSystem endLevelPS;
		public Action OnNoBall;

		public float cameraMult;
		public float cameraSpeedMax;

		public TutoAnim tutoAnim;

		[HideInInspector]
		public Ball mainBall;
		[HideInInspector]
		public InputMotor input;

		List<Ball> balls;
		float cameraOffset;
		bool endGame;

		TutoAnim tuto;

		public override void Init() {
			EnableTrace();
			balls = new List<Ball>();
			input = GetComponent<InputMotor>();
			cameraOffset = GameMgr.instance.cameraOffset;
			mainBall.pf.MoveBy(-GameMgr.instance.trackLength * .25f);

			// The tutorial only appears at session start, 66% of the track width wide.
			if (GameMgr.instance.session.isStarting) {
				tuto = Instantiate(tutoAnim, mainBall.transform);
				float w = GameMgr.instance.trackWidth * .66f;
				tuto.Setup(mainBall.gameObject, w, w/3);
			}
		}

		public void OnBallPlayer(Ball ball, bool isPlayer) {
			if (isPlayer) { 
				if (balls.IndexOf(ball) >= 0) {
					Warning("ball "+ball+" already in player");
					return;
				}
				balls.Add(ball);
				// The lowest ball leads; for example, main at y=100 and a new ball at y=40 makes
				// the new one main.
				if (mainBall == null || mainBall.transform.position.y > ball.transform.position.y) {
					mainBall = ball;
				}
			}
			else {
				RemoveBall(ball);
				if (mainBall == null) {
					Trace("no more balls");
				}
			}
		}
	
		void Start () {
			Trace("Start");
			if (mainBall != null) {
				mainBall.gameObject.SetActive(true);
				mainBall.SetPlayer(this);
				// Called by hand so the camera is placed on the first frame.
				LateUpdate();
			}
			else {
				Debug.LogWarning("mainBall not set");
			}
		}

		public void OnBallKilled(Ball ball) {
			RemoveBall(ball);
			if (mainBall == null) {
				// Only kills cause game over; balls that finish go through OnBallLineEnd instead.
				GameMgr.instance.GameOver();
			}
		}

		public void OnBallLineEnd(Ball ball) {
			// Only the first ball to finish switches the game to auto mode.
			if (!endGame) {
				endGame = true;
				input.SetAutoMode(.5f);
				ScreenMgr.instance.inGame.lvlProgress.Finish();
			}
			RemoveBall(ball);
			if (mainBall == null) {
				ball.isLast = true;
			}
		}

		public void OnBallLineBegin(Ball ball) {
			// A bounce at the line start: reverses and halves, so 200 becomes -100.
			input.speed *= -.5f;
		}

		void RemoveBall(Ball ball) {
			balls.Remove(ball);
			if (ball == mainBall) {
				Ball t = null;
				// Picks the lowest remaining ball, or null when none are left.
				foreach (Ball b in balls) {
					if (t == null) {
						t = b;
					}
					else if (b.transform.position.y < t.transform.position.y) {
						t = b;
					}
				}
				mainBall = t;
				if (mainBall) {
					// The offset is reset to the current gap so the camera does not jump;
					// LateUpdate then eases it back.
					cameraOffset = Camera.main.transform.position.y - mainBall.transform.position.y;
				}
			}
		}

		void Update () {
			if (mainBall != null) {
				mainBall.pf.MoveBy(input.speed * GameMgr.deltaTime);
			}
		}

		void LateUpdate() {
			if (mainBall == null) {
				return;
			}
			if (cameraOffset != GameMgr.instance.cameraOffset) {
				cameraOffset += Util.SpeedTo(cameraOffset, GameMgr.instance.cameraOffset, cameraMult, cameraSpeedMax, GameMgr.deltaTime);
			}
			// The camera keeps x at 0 and z at -10, and follows only in y.
			Camera.main.transform.position = new Vector3(0, mainBall.transform.position.y + cameraOffset, -10);
		}

		public void OnPathEnd(float overlap) {
			Debug.Log("player end");
			// Same overlap rule as in Ball: positive wins, otherwise bounce.
			if (overlap > 0) {
				input.speed = 0;
				enabled = false;
				input.enabled = false;
				Instantiate(endLevelPS, mainBall.transform.position, Quaternion.identity);
				GameMgr.instance.Win();
			}
			else {
				input.speed *= -.5f;
			}
		}
	}
}
