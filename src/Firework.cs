/*
 * Moves an object to a target by a share of the remaining distance each frame and fades it as it
 * gets close. Within half the fade distance it explodes in particles, calls the callback and
 * destroys itself.
 */
using UnityEngine;
using System;

///Scripted animation
public class Firework : Monob {
	
	public ParticleSystem explodePS;
	public float speed;
	public float fadeDist;

	GameObject target;
	SpriteRenderer spriteRenderer;
	Color baseColor;
	float distMin;
	Action onTargetReached;

	public void SetTarget(GameObject obj, Action onTargetReached) {
		target = obj;
		enabled = true;
		spriteRenderer = gameObject.GetComponentInChildren<SpriteRenderer>();
		baseColor = spriteRenderer.color;
		// Half the fade distance is both the arrival radius and the point where alpha reaches 0.
		distMin = fadeDist / 2;
		this.onTargetReached = onTargetReached;
	}

	void Update() {
		Vector3 dir = target.transform.position - transform.position;
		float dist = dir.magnitude;
		
		if (dist < distMin) {
			transform.position = target.transform.position;

			ParticleSystem ps = Instantiate(explodePS, target.transform);
			if (ps != null) {
				ps.gameObject.AddComponent<Utils.ParticleAutoDestroy>();
				var main = ps.main;
				main.startColor = GameMgr.instance.theme.inactivePlayer;
			}
			if (onTargetReached != null) {
				onTargetReached();
			}
			Destroy(gameObject);
		}
		else {
			// Covers speed times the remaining gap per physics step; for example, speed 0.1 at a
			// gap of 100 moves 10.
			transform.position = transform.position + dir * speed * Time.deltaTime / Time.fixedDeltaTime;
			if (dist < fadeDist) {
				// Alpha runs from 1 at fadeDist to 0 at distMin; for example, with fadeDist 200
				// and dist 150, alpha is 0.5.
				float alpha = (dist - distMin) / (fadeDist - distMin);
				baseColor.a = alpha;
				spriteRenderer.color = baseColor;
			}
		}
	}
}
