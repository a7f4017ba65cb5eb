/*
 * Plays a tutorial hint animation beside a followed object and replays it on alternating sides,
 * mirrored and with random jitter. Setup finds the main clip's state and does the first placement.
 * OnEndAnim repeats the placement and restarts the clip. Once the object rises past a threshold,
 * Update fades the hint out and destroys it.
 */
using UnityEngine;

public class TutoAnim : Monob {
	Animation anim;
	AnimationState  mainState;

	GameObject obj;
	Vector3 pos1;
	float dist;

	float randomRadius;
	public void Setup(GameObject obj, float dist=0, float randomRadius=0) {
		// animation
		anim = GetComponent<Animation> ();
		// Picks the state whose name matches the default clip, so its time can be rewound before
		// each replay.
		foreach (AnimationState state in anim) {
			if (state.name == anim.clip.name) {
				mainState = state;
				break;
			}
		}
		this.obj = obj;
		pos1 = obj.transform.position;
		this.dist = dist;
		this.randomRadius = randomRadius;
		OnEndAnim ();
	}

	// flag to stop anim when the followed object is away
	bool stopAnim;
	void Update() {
		if (obj == null)
			return;
		// The threshold is half the jitter radius above the start height; with a radius of 2, the
		// hint leaves when the object is 1 unit higher.
		if (obj.transform.position.y > pos1.y + randomRadius*0.5f) {
			anim.Stop ();
			iTween.FadeTo (this.gameObject, iTween.Hash ("alpha", 0f, "time", .5f, "oncomplete", "DestroySelf"));
			stopAnim = true;
			// Disabling stops these checks, and stopAnim keeps OnEndAnim from replaying while the
			// fade runs.
			this.enabled = false;
		}
	}

	void DestroySelf() {
		Destroy (this.gameObject);
	}

	float sign=1;
	public void OnEndAnim() {
		if (stopAnim)
			return;
		// update the position relatively to the followed object
		this.transform.position = obj.transform.position + new Vector3 (sign * dist, 0, 0);
		float y = this.transform.localScale.y;
		// The x scale takes the side's sign so the hint mirrors to face the object, and it reuses
		// y so the size stays the same.
		this.transform.localScale = new Vector3 (sign * y, y, 1);
		sign *= -1;
		float rd = randomRadius;
		// The jitter is applied after placement, up to the radius on each axis.
		this.transform.Translate (new Vector3 (Random.Range (-rd, rd), Random.Range (-rd, rd), 0));
		mainState.time = 0;
		anim.Play ();
	}
}
