using System;
using UnityEngine;

namespace Paths {
	/// <summary>
	/// Moves its object along a PathMgr's dots. Followers linked through next move as one chain;
	/// a follower with a speed moves by itself, pausing at the dots.
	/// </summary>
	public class PathFollower : Monob {
		[HideInInspector] public PathMgr path;
		[HideInInspector] public PathDot currentDot;
		/// <summary>
		/// Distance from currentDot toward its next.
		/// </summary>
		[HideInInspector] public float dist;
		[HideInInspector] public PathFollower next, prev;
		[HideInInspector] public float radius, speed, endPause, midPause, rotSpeed, rotPhase;
		[HideInInspector] public bool reverse;
		[HideInInspector] public Action<float> onPathEnd;
		[HideInInspector] public Action onPauseEnd;

		float direction = 1;
		float pause;
		float angle;

		public void Follow(PathMgr p, int dotIndex) {
			path = p;
			p.AddFollower(this, dotIndex);
		}

		/// <summary>
		/// Places the follower at ratio (0..1) of the dot's segment.
		/// </summary>
		public void PutAtDot(PathDot dot, float ratio) {
			path = dot.pathMgr;
			currentDot = dot;
			dist = 0;
			dot.MoveBy(this, ratio * dot.length);
		}

		public void MoveBy(float d) {
			path.MoveBy(this, d);
			UpdateNexts();
		}

		/// <summary>
		/// Unlinks the old next and links f both ways; null clears.
		/// </summary>
		public void SetNext(PathFollower f) {
			if (next != null) {
				next.prev = null;
			}
			next = f;
			if (f != null) {
				if (f.prev != null) {
					f.prev.next = null;
				}
				f.prev = this;
			}
		}

		public void RemovePrev() {
			if (prev != null) {
				prev.SetNext(null);
			}
		}

		/// <summary>
		/// Puts each follower up the next chain radius + next.radius ahead of its prev; one that
		/// runs past the end gets its onPathEnd, which may cut the chain there.
		/// </summary>
		public void UpdateNexts() {
			PathFollower f = this;
			while (f.next != null) {
				PathFollower n = f.next;
				n.currentDot = f.currentDot;
				n.dist = f.dist;
				n.currentDot.MoveBy(n, f.radius + n.radius);
				f = n;
			}
		}

		/// <summary>
		/// Followers with a speed: move along the path, turn back at an end of an open path when
		/// reverse, wait endPause at the ends and midPause at the other dots, and turn by rotSpeed.
		/// </summary>
		void Update() {
			if (speed <= 0) {
				return;
			}
			float dt = GameMgr.deltaTime;
			if (rotSpeed != 0) {
				angle += rotSpeed * dt;
				transform.localRotation = Quaternion.Euler(0, 0, rotPhase + angle);
			}
			if (pause > 0) {
				pause -= dt;
				if (pause <= 0 && onPauseEnd != null) {
					onPauseEnd();
				}
				return;
			}
			float step = speed * dt;
			// The next dot in the direction of travel and the distance to it.
			PathDot ahead = direction > 0 ? currentDot.next : (dist > 0 ? currentDot : currentDot.prev);
			float room = direction > 0 ? currentDot.length - dist : (dist > 0 ? dist : (ahead != null ? ahead.length : 0));
			bool midDot = ahead != null && (direction > 0 ? ahead.next : ahead.prev) != null;
			if (midDot && midPause > 0 && step >= room) {
				currentDot = ahead;
				dist = 0;
				MoveBy(0);
				pause = midPause;
				return;
			}
			MoveBy(direction * step);
			if (direction > 0 ? currentDot.next == null : (currentDot.prev == null && dist == 0)) {
				if (!reverse) {
					enabled = false;
					return;
				}
				direction = -direction;
				pause = endPause;
			}
		}
	}
}
