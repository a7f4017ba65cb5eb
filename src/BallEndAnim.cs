/*
 * Flies a finished ball up to a target after SetTarget turns it on. It speeds up toward the
 * target, capped at speedMax, and fades out over the last half screen width. Once past the target
 * it spawns particles, calls onTargetReached and destroys itself.
 */
using System;
using UnityEngine;

public class BallEndAnim : Monob {

	static int count = 0;

	public ParticleSystem targetPS;
	public float attractionForce = .2f;
	public float speedMax = 1500;
	[HideInInspector]
	public Action onTargetReached;
	
	Vector3 speed;
	float fadeDist;
	Transform target;
	SpriteRenderer spriteRenderer;
	Color baseColor;
	float distMin;

	public void SetTarget(Transform t) {
		target = t;
		// Starts moving up at half the maximum speed.
		speed = new Vector3(0, speedMax / 2, 0);

		fadeDist = GameMgr.instance.screenSize.x / 2;
		enabled = true;
		spriteRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();
		baseColor = spriteRenderer.color;
		count++;
	}

	void Update() {
		Vector3 dir = target.position - transform.position;
		// Only the vertical gap is used for fading and arrival.
		float dist = Math.Abs(dir.y);
		
		// Arrival means the target is now below the ball, so a ball that overshoots still ends
		// here.
		if (dir.y < 0) {
			transform.position = target.position;

			ParticleSystem ps = Instantiate(targetPS, target);
			if (ps != null) {
				ps.gameObject.AddComponent<Utils.ParticleAutoDestroy>();
				var main = ps.main;
				main.startColor = GameMgr.instance.theme.activePlayer;
			}
			if (onTargetReached != null) {
				onTargetReached();
			}
			Destroy(gameObject);
		}
		else {
			// Scaling by deltaTime/fixedDeltaTime makes attractionForce a per-physics-step rate,
			// whatever the frame rate.
			speed += attractionForce * dir * Time.deltaTime / Time.fixedDeltaTime;
			if (speed.magnitude > speedMax) {
				// Caps the magnitude and keeps the direction.
				speed *= speedMax / speed.magnitude;
			}
			transform.Translate(speed * Time.deltaTime, Space.World);
			if (dist < fadeDist) {
				// distMin is never set, so it stays 0 and alpha is dist/fadeDist; for example, a
				// quarter of fadeDist gives 0.25.
				float alpha = (dist - distMin) / (fadeDist - distMin);
				baseColor.a = alpha;
				spriteRenderer.color = baseColor;
			}
		}
	}
}
