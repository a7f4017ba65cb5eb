using UnityEngine;

/// <summary>
/// Base of the game's components: tracing that names the caller of Trace, and the shared helpers.
/// </summary>
public class Monob : MonoBehaviour {
	// 3 skips MethodName, Tracer.Trace and Monob.Trace, so a trace names the caller of Trace.
	Utils.Tracer tracer = new Utils.Tracer(3);

	public virtual void Init() {
	}

	public void EnableTrace(bool enable = true) {
		tracer.enabled = enable;
	}

	public void Trace(params object[] args) {
		tracer.Trace(args);
	}

	public void Warning(string msg) {
		tracer.Warning(msg);
	}

	public virtual void Destroy() {
		Destroy(gameObject);
	}

	/// <summary>
	/// A kinematic body, so the object's trigger collider reports overlaps without physics moving it.
	/// </summary>
	protected Rigidbody2D AddRigidBody() {
		Rigidbody2D rb = gameObject.AddComponent<Rigidbody2D>();
		rb.isKinematic = true;
		return rb;
	}
}
