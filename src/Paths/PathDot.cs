using UnityEngine;

namespace Paths {
	/// <summary>
	/// One point of a path, linked both ways to its neighbours; walks followers along the path.
	/// </summary>
	public class PathDot : Monob {
		[HideInInspector] public PathDot next;
		[HideInInspector] public PathDot prev;
		[HideInInspector] public PathMgr pathMgr;
		[HideInInspector] public DotLevelData levelData;

		/// <summary>
		/// A new dot, child of the container at its origin.
		/// </summary>
		public static PathDot Create(GameObject container) {
			GameObject go = new GameObject("dot");
			go.transform.parent = container.transform;
			go.transform.localPosition = Vector3.zero;
			return go.AddComponent<PathDot>();
		}

		/// <summary>
		/// Distance to the next dot, 0 without one.
		/// </summary>
		public float length {
			get { return next != null ? (next.transform.position - transform.position).magnitude : 0; }
		}

		/// <summary>
		/// Links both ways; null clears.
		/// </summary>
		public void SetNext(PathDot dot) {
			if (next != null) {
				next.prev = null;
			}
			next = dot;
			if (dot != null) {
				dot.prev = this;
			}
		}

		/// <summary>
		/// Walks pf.dist + move from this dot, forward through next or back through prev, and
		/// places pf there. An open path stops pf at its ends and reports what is left over to
		/// onPathEnd: > 0 past the last dot, < 0 before the first.
		/// </summary>
		public void MoveBy(PathFollower pf, float move) {
			PathDot dot = this;
			float d = pf.dist + move;
			while (d < 0 && dot.prev != null) {
				dot = dot.prev;
				d += dot.length;
			}
			while (d > 0 && dot.next != null && d >= dot.length) {
				d -= dot.length;
				dot = dot.next;
			}
			float overlap = 0;
			if (d < 0 || dot.next == null) {
				overlap = d;
				d = 0;
			}
			pf.currentDot = dot;
			pf.dist = d;
			Vector3 p = dot.transform.position;
			if (d > 0) {
				p += (dot.next.transform.position - p) * (d / dot.length);
			}
			pf.transform.position = p;
			if (overlap != 0 && pf.onPathEnd != null) {
				pf.onPathEnd(overlap);
			}
		}
	}
}
