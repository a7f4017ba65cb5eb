using System.Collections.Generic;
using UnityEngine;

namespace Paths {
	/// <summary>
	/// Keeps one ordered list of dots built from one or more containers, draws them with a single
	/// line renderer and links each dot to the next.
	/// </summary>
	public class PathMgr : Monob {
		public LineRenderer linePrefab;
		public GameObject container;


		[HideInInspector] public System.Action<PathDot> onRender;
		[HideInInspector] public List<PathDot> dotList = new List<PathDot>();
		List<PathFollower> followers = new List<PathFollower> ();
		bool rendered;
		int currentIndex;

		/// <summary>
		/// Adds a follower. Must be called after the dots are set.
		/// </summary>
		/// <param name="obj">Object.</param>
		/// <param name="dotIndex">Dot index.</param>
		public void AddFollower(PathFollower obj, int dotIndex=0) {
			// A follower already in the list is left where it is rather than repositioned.
			if (followers.Contains (obj)) {
				Trace (obj, "already following");
				return;
			}
			followers.Add (obj);
			// Out-of-range indices are clamped to the first or last dot.
			if (dotIndex < 0)
				dotIndex = 0;
			else if (dotIndex > dotList.Count-1)
				dotIndex = dotList.Count-1;
			obj.currentDot = dotList [dotIndex];
			obj.dist = 0;
			obj.transform.position = obj.currentDot.transform.position;
			// render
			if (!rendered && onRender != null) {
				foreach (var dot in dotList)
					onRender (dot);
				rendered = true;
			}
		}
		public PathDot Current() {
			if (currentIndex >= 0 && currentIndex < dotList.Count)
				return dotList [currentIndex];
			else
				return null;
		}
		public PathDot Next() {
			// Advancing past the end makes Current return null rather than throwing.
			currentIndex++;
			return Current ();
		}

		/// <summary>
		/// Moves the follower relative to its current dot.
		/// </summary>
		/// <param name="pf">Pf.</param>
		/// <param name="move">Distance to move. If negative, the follower will move back to previous dots</param>
		public void MoveBy(PathFollower pf,float move) {
			pf.currentDot.MoveBy (pf, move);
		}

		/// <summary>
		/// Gets the total length.
		/// </summary>
		/// <returns>The total length.</returns>
		public float GetTotalLength() {
			float length = 0;
			foreach (var dot in dotList)
				length += dot.length;
			return length;
		}

		/// <summary>
		/// Given a container, get all the dots, renders them with a line renderer, and links all the dots.
		/// </summary>
		/// <param name="cont">Cont.</param>
		public void AddContainer(GameObject cont) {
			var newDots = new List<PathDot> (cont.GetComponentsInChildren<PathDot> ());
			if (newDots.Count <= 0) {
				Debug.LogWarning ("no dot in container");
				return;
			}
			// dot list = global dot list aggregation
			var oldCount = dotList.Count - 1;
			// Index of the last dot after the append: e.g. 3 old dots plus 2 new give oldCount 2
			// and indMax 4.
			var indMax = oldCount + newDots.Count;
			dotList.AddRange (newDots);
			// linerenderer creation
			if (container == null) {
				container = dotList [0].gameObject.transform.parent.gameObject;
				linePrefab = Instantiate (linePrefab,container.transform);
			}
			// The line is rebuilt over every dot, old and new, using local positions, so dots are
			// expected to share one parent space.
			linePrefab.positionCount = dotList.Count;
			for (int i = 0; i < dotList.Count; i++)
				linePrefab.SetPosition (i, dotList [i].gameObject.transform.localPosition);
			// link dots
			if (oldCount < 0 && indMax > 0) {	// index-1=-1 and index=0
				oldCount = 0;
			}
			if (oldCount >= 0) {
				for (int i = oldCount; i < indMax; i++) {
					// Safe up to indMax-1 because i+1 never exceeds indMax, the last valid index.
					dotList [i].SetNext (dotList [i + 1]);
					dotList[i].pathMgr = this;
				}
				// Also sets the manager on the last dot, which the loop above leaves out.
				if (indMax <= dotList.Count)
					dotList [indMax].pathMgr = this;
			}
		}

		/// <summary>
		/// close the path indefinatly
		/// </summary>
		public void Close() {
			// Links the last dot back to the first only if it has no successor yet, so repeated
			// calls do nothing more.
			if (dotList [dotList.Count - 1].next == null)
				dotList [dotList.Count - 1].SetNext (dotList [0]);
		}


		/// <summary>
		/// Removes a container and all its dots.
		/// </summary>
		/// <param name="cont">Cont.</param>
		public void RemoveContainer(GameObject cont) {
			Debug.LogWarning ("RemoveContainre not implemented");
		}
	}
}
