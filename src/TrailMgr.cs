/*
 * On Reverse, leaves the current trail behind at this object's position so it destroys itself, and
 * continues with a numbered clone parented under this object.
 */
using UnityEngine;

public class TrailMgr : Monob {

	public TrailRenderer currrentTrail;
	GameObject currentObj;
	int num;
	void Awake() {
		// A TrailRenderer must exist among the children; its object serves as the template for
		// every later clone.
		currrentTrail = gameObject.GetComponentInChildren<TrailRenderer> ();
		currentObj = currrentTrail.gameObject;
	}

	public void Reverse() {
		var trans = gameObject.transform;
		var newObj = Instantiate (currentObj, trans);
		currentObj.transform.parent = trans.parent;
		currentObj.transform.position = trans.position;
		currrentTrail.autodestruct = true;
		currentObj = newObj;
		currrentTrail = currentObj.GetComponent<TrailRenderer> ();
		currentObj.name = "trail" + num++;
	}
}
