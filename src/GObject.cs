/*
 * Base component for objects placed on path segments. A builder sets dot, type and variant, then
 * calls Init, which caches the shared random generator and any trail on the object. SetPhase
 * stores a ratio that subclasses can override to react to. The color property tints the first
 * child sprite and the trail while each keeps its own alpha.
 */
using UnityEngine;
using Paths;
using Utils;
using Actors;

public class GObject : Monob {

	[HideInInspector]
	public PathDot dot;
	[HideInInspector]
	public int type;
	protected float _ratio;
	[HideInInspector]
	public PathFollower pf;
	[HideInInspector]
	public TrailRenderer tr;
	[HideInInspector]
	public bool orientToPath = true;
	[HideInInspector]
	public int variant;
	private Color _color;
	protected PseudoRandom rand;

	public override void Init(){
		rand = PseudoRandom.GetInstance();
		tr = gameObject.GetComponent<TrailRenderer>();
	}

	public virtual void SetPhase(float ratio){
		_ratio = ratio;
	}

	public float GetRatio(){return _ratio;}

	public Color color{ 
		get {
			SpriteRenderer sr = gameObject.GetComponentInChildren<SpriteRenderer> ();
			if (sr != null)
				return sr.color;
			return Color.white;
		}
		// Only the RGB of the new value is applied, and each renderer keeps its current alpha, so
		// a recolor leaves fade states as they were.
		set {
			SpriteRenderer sr = gameObject.GetComponentInChildren<SpriteRenderer> ();
			if (sr != null) {
				sr.color = ColorKeepAlpha (value, sr.color);
			}
			if (tr != null) {
				tr.startColor = ColorKeepAlpha (value, tr.startColor);
				tr.endColor = ColorKeepAlpha (value, tr.endColor);
			}
		}
	}

	Color ColorKeepAlpha(Color c, Color alpha){
		c.a = alpha.a;
		return c;
	}

	protected ParticleSystem CreatePS(ParticleSystem ps, Color color){
		// Spawns at this object's position with no rotation; the caller gets null and a warning if
		// Instantiate yields nothing.
		ParticleSystem obj = Instantiate (ps, gameObject.transform.position, Quaternion.identity);
		if (obj == null) {
			Debug.LogWarning ("particle system not found");
			return null;
		}
		ParticleSystem.MainModule main = obj.main;
		main.startColor = color;
		obj.gameObject.AddComponent<ParticleAutoDestroy>();
		return obj;
	}

	protected void ActivateTrail(float size){
	}

	public virtual void OnCollision(GObject obj, Collider2D col){

	}
}
