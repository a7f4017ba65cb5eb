/*
 * Tests path movement on four dots whose segments measure 200, 200 and 250. Each test gets a fresh
 * path, built after Engine.Reset, with GameMgr.deltaTime set to 0.1. Followers are either moved by
 * an explicit distance or advanced by Engine.Step frames. Overshoot distances reach the shared
 * ends list through onPathEnd, and finished pauses increment pauseEnds.
 */
using System.Collections.Generic;
using UnityEngine;
using Paths;
using Utils;
using Xunit;

public class PathTests {
	PathMgr path;
	List<float> ends = new List<float>();
	int pauseEnds;

	/// <summary>Dots fed one by one, as GameMgr feeds them: segments of 200, 200 and 250.</summary>
	public PathTests() {
		Engine.Reset();
		GameMgr.deltaTime = 0.1f;
		path = new GameObject("mgr").AddComponent<PathMgr>();
		path.linePrefab = new GameObject("line").AddComponent<LineRenderer>();
		GameObject level = new GameObject("level");
		// The last segment runs from (0,400) to (150,600), so its length is sqrt(150² + 200²) =
		// 250, for a full length of 650.
		foreach (Vector3 p in new Vector3[] { new Vector3(0, 0), new Vector3(0, 200), new Vector3(0, 400), new Vector3(150, 600) }) {
			PathDot d = PathDot.Create(level);
			d.transform.Translate(p.x, p.y, 0);
			path.AddContainer(d.gameObject);
		}
	}

	/// <summary>
	/// Each follower starts at distance 0 on the first dot and reports into the shared ends list
	/// and pauseEnds counter.
	/// </summary>
	PathFollower Follower(float radius = 0) {
		PathFollower pf = new GameObject("f").AddComponent<PathFollower>();
		pf.PutAtDot(path.dotList[0], 0);
		pf.radius = radius;
		pf.onPathEnd += ends.Add;
		pf.onPauseEnd += () => pauseEnds++;
		return pf;
	}

	static void Step(int frames) {
		for (int i = 0; i < frames; i++) {
			Engine.Step();
		}
	}

	[Fact]
	public void MoveAcrossDotsLandsWhereTheDistancesSay() {
		PathFollower pf = Follower();
		pf.MoveBy(450);
		Assert.Same(path.dotList[2], pf.currentDot);
		// A move of 450 passes 400 and leaves 50 along the last segment, so the position is
		// (0,400) + 50 × (0.6, 0.8) = (30, 440).
		Assert.Equal(50, pf.dist, 3);
		Assert.Equal(30, pf.transform.position.x, 3);
		Assert.Equal(440, pf.transform.position.y, 3);
		pf.MoveBy(-300);
		Assert.Same(path.dotList[0], pf.currentDot);
		Assert.Equal(150, pf.transform.position.y, 3);
		Assert.Empty(ends);
	}

	[Fact]
	public void OpenPathStopsAtItsEndsAndReportsTheOverlap() {
		PathFollower pf = Follower();
		pf.MoveBy(1000);
		Assert.Same(path.dotList[3], pf.currentDot);
		Assert.Equal(600, pf.transform.position.y, 3);
		pf.MoveBy(-1000);
		Assert.Same(path.dotList[0], pf.currentDot);
		Assert.Equal(0, pf.transform.position.y, 3);
		// The overshoot is 1000 - 650 = 350 going forward and -350 coming back.
		Assert.Equal(new float[] { 350, -350 }, ends.ToArray());
	}

	[Fact]
	public void ChainedFollowerKeepsTheTwoRadiiApart() {
		PathFollower first = Follower(50), second = Follower(30);
		first.SetNext(second);
		first.MoveBy(150);
		// The second follower sits 50 + 30 ahead of the first: 150 + 80 = 230, which is 30 past
		// dot 1.
		Assert.Same(path.dotList[1], second.currentDot);
		Assert.Equal(30, second.dist, 3);
		second.SetNext(Follower(20));
		first.MoveBy(400);
		// The first follower is at 550, the second at 630, and the third at 680, which is 30
		// beyond 650.
		Assert.Equal(new float[] { 30 }, ends.ToArray());
		Assert.Same(path.dotList[3], second.next.currentDot);
	}

	[Fact]
	public void DotsAreRenderedOnceWhateverTheFollowers() {
		int rendered = 0;
		path.onRender += d => rendered++;
		Follower().Follow(path, 0);
		Follower().Follow(path, 2);
		Assert.Equal(4, rendered);
	}

	[Fact]
	public void FollowerWithSpeedWaitsAtTheEndThenComesBack() {
		PathFollower pf = Follower();
		pf.speed = 1000;
		pf.reverse = true;
		pf.endPause = .95f;
		// At 100 per frame, 7 frames cover 700, which overshoots by 50.
		Step(7);
		Assert.Equal(50, ends[0], 3);
		Assert.Same(path.dotList[3], pf.currentDot);
		Step(9);
		Assert.Equal(0, pauseEnds);
		Assert.Equal(600, pf.transform.position.y, 3);
		Step(2);
		Assert.Equal(1, pauseEnds);
		// 550 lies 150 past dot 2.
		Assert.Same(path.dotList[2], pf.currentDot);
		Assert.Equal(150, pf.dist, 3);
	}

	[Fact]
	public void FollowerWithSpeedWaitsAtTheMiddleDots() {
		PathFollower pf = Follower();
		pf.speed = 1000;
		pf.midPause = .25f;
		Step(2);
		Assert.Same(path.dotList[1], pf.currentDot);
		Step(3);
		Assert.Equal(1, pauseEnds);
		Assert.Equal(0, pf.dist);
		Step(1);
		Assert.Equal(100, pf.dist, 3);
	}

	[Fact]
	public void FollowerGoesRoundAClosedPath() {
		path.Close();
		PathFollower pf = Follower();
		pf.speed = 1000;
		Step(15);
		Assert.Same(path.dotList[1], pf.currentDot);
		// 1500 wraps once around the closed loop (650 plus the closing segment) and then passes
		// dot 1's 200.
		Assert.Equal(1500 - 650 - Mathf.Sqrt(150 * 150 + 600 * 600) - 200, pf.dist, 2);
		Assert.Empty(ends);
	}

	[Fact]
	public void Follower2DFollowsANewTargetAfterReachingTheFirst() {
		Follower2D f = new GameObject("f2d").AddComponent<Follower2D>();
		f.Setup(0, 0, .1f);
		int reached = 0;
		f.onTargetReached = () => reached++;
		f.Follow(new VectorRef(new Vector3(100, 0)), 1);
		Step(20);
		Assert.Equal(1, reached);
		float y = f.transform.position.y;
		f.Follow(new VectorRef(f.transform.position + new Vector3(0, 100)), 1);
		Step(1);
		// The new target is 100 away, and one frame moves the follower 5 toward it.
		Assert.Equal(5, f.transform.position.y - y, 3);
		Step(20);
		Assert.Equal(2, reached);
	}
}
