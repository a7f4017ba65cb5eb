/*
 * Plays the game frame by frame through the scenes the example builds, and checks what the
 * screens, balls, enemies, camera and saved prefs show. xUnit makes a new instance for each test,
 * so the constructor starts every test from scratch: it resets the engine and the three
 * singletons, points PlayerPrefs at a fresh temp file, registers the scenes in deterministic mode,
 * loads scene 0 and runs three frames. Dispose then deletes that file. Tests advance time with
 * Step, which can feed a drag on each frame, or with DragUntil. They find the level as the parent
 * of the main ball's dot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Actors;
using Paths;
using Play;
using Xunit;

/// <summary>Through the scenes the example builds, with input set as the example sets it.</summary>
public class GameTests : IDisposable {
	/// <summary>
	/// This counts dragged frames across calls, so a drag resumed by a later Step keeps passing
	/// rising frame numbers to Scenes.Drag instead of starting again at 0.
	/// </summary>
	int frame;

	public GameTests() {
		Engine.Reset();
		GameMgr.instance = null;
		ScreenMgr.instance = null;
		SessionData.instance = null;
		PlayerPrefs.path = Path.GetTempFileName();
		Scenes.deterministic = true;
		Scenes.Register();
		SceneManager.LoadScene(0);
		Step(3);
	}

	public void Dispose() {
		File.Delete(PlayerPrefs.path);
	}

	static GameMgr Game { get { return GameMgr.instance; } }
	static ScreenMgr Screens { get { return ScreenMgr.instance; } }
	static Ball Main { get { return Game.player.mainBall; } }
	static GameObject Level { get { return Main.dot.transform.parent.gameObject; } }

	void Step(int frames, bool drag = false) {
		for (int i = 0; i < frames; i++) {
			if (drag) {
				Scenes.Drag(frame++, 12);
			}
			Engine.Step();
		}
		// This is cleared once after the loop, so the button is up for whatever runs next, such as
		// frames stepped without drag.
		Input.mouseDown = false;
	}

	/// <summary>Drags until the condition holds, at most the given frames.</summary>
	void DragUntil(Func<bool> done, int frames) {
		// The condition is checked before each frame, so nothing is stepped if it already holds.
		// The assert below fails the test if the frame limit runs out first.
		for (int i = 0; i < frames && !done(); i++) {
			Step(1, true);
		}
		Assert.True(done());
	}

	static void RemoveEnemies() {
		// Destroy only takes effect at the end of a frame, so the enemies are still found until a
		// Step has run.
		foreach (Enemy e in Level.GetComponentsInChildren<Enemy>(true)) {
			UnityEngine.Object.Destroy(e.gameObject);
		}
	}

	static List<Vector3> TrackDots() {
		List<Vector3> dots = new List<Vector3>();
		// Only direct children of the level are read, in child order. Two lists are therefore
		// equal only when the same dots stand at the same world positions in the same order.
		for (int i = 0; i < Level.transform.childCount; i++) {
			PathDot d = Level.transform.GetChild(i).GetComponent<PathDot>();
			if (d != null) {
				dots.Add(d.transform.position);
			}
		}
		return dots;
	}

	[Fact]
	public void StartShowsLevelOneAndBuildsTheTrack() {
		Assert.Equal("1", Screens.inGame.levelCounter.field.text);
		Assert.Equal("0", Screens.inGame.coinCounter.field.text);
		Assert.True(Screens.inGame.gameObject.activeSelf);
		Assert.Equal(Game.levelDef.tiles + 5, TrackDots().Count);
	}

	[Fact]
	public void DragMovesTheBallUpAndTheCameraFollows() {
		RemoveEnemies();
		float ball = Main.transform.position.y, camera = Camera.main.transform.position.y;
		Step(60, true);
		Assert.True(Main.transform.position.y > ball + 200);
		Assert.True(Camera.main.transform.position.y > camera + 200);
		float speed = Game.player.input.speed;
		Step(30);
		// After release the speed has dropped by at least 1 but is still at least 1, so within 30
		// frames the ball slows without stopping.
		Assert.InRange(Game.player.input.speed, 1, speed - 1);
	}

	[Fact]
	public void BallBouncesBackAtTheStart() {
		RemoveEnemies();
		// A negative speed drives the ball back down the track. Within 10 frames the speed must
		// have turned positive, with the ball still above y 0.
		Game.player.input.speed = -600;
		Step(10);
		Assert.True(Game.player.input.speed > 0);
		Assert.True(Main.transform.position.y > 0);
	}

	[Fact]
	public void BallDrivenIntoAFreeBallMakesItThePlayers() {
		RemoveEnemies();
		Ball free = null;
		foreach (Ball b in Level.GetComponentsInChildren<Ball>(true)) {
			// This picks the lowest ball other than the main one.
			if (b != Main && (free == null || b.transform.position.y < free.transform.position.y)) {
				free = b;
			}
		}
		// The test drags until that ball gets a player, then checks that it was linked right after
		// the main ball and took the active player colour.
		DragUntil(() => free.player != null, 1000);
		Assert.Same(Game.player, free.player);
		Assert.Same(free.pf, Main.pf.next);
		Assert.Equal(Game.theme.activePlayer, free.color);
	}

	[Fact]
	public void EnemyOnTheLastBallLosesAndPlayLevelRebuildsTheSameLevel() {
		List<Vector3> dots = TrackDots();
		EnemyBlock block = Level.GetComponentsInChildren<EnemyBlock>(true)[0];
		Game.Activate(block.owner.gameObject);
		Ball ball = Main;
		// Putting the block onto the player's last ball makes it hit within the next frames.
		block.transform.position = ball.transform.position;
		Step(2);
		// The check uses == rather than Assert.Null, because a destroyed object is still a
		// reference and only the overloaded == treats it as null.
		Assert.True(ball == null);
		Assert.True(Screens.loseLevel.gameObject.activeSelf);
		// A GameMgr.deltaTime of zero shows that play is halted behind the lose screen.
		Assert.Equal(0, GameMgr.deltaTime);
		GameMgr lost = Game;
		Screens.loseLevel.OnClickButton("PlayLevel");
		Step(2);
		Assert.NotSame(lost, Game);
		Assert.False(Screens.loseLevel.gameObject.activeSelf);
		Assert.Equal("1", Screens.inGame.levelCounter.field.text);
		// A new GameMgr was made, yet the dots equal those taken before the loss, so the same
		// level was rebuilt.
		Assert.Equal(dots, TrackDots());
	}

	[Fact]
	public void EnemyBlockLeavesItsTrailBehindWhenItTurnsBack() {
		EnemyPath enemy = Level.GetComponentsInChildren<EnemyPath>(true)[0];
		Game.Activate(enemy.gameObject);
		// This keeps the first block's TrailRenderer. After 240 frames the block must hold a
		// different one, and the kept one must be destroyed.
		TrailRenderer trail = enemy.blocks[0].tr;
		Step(240);
		Assert.NotSame(trail, enemy.blocks[0].tr);
		Assert.True(trail == null);
	}

	[Fact]
	public void BallsPastTheEndBecomeCoinsAndTheLastOneWins() {
		RemoveEnemies();
		DragUntil(() => Screens.winLevel.gameObject.activeSelf, 2000);
		int coins = Game.session.coins;
		Assert.True(coins >= 1);
		Assert.Equal(coins.ToString(), Screens.inGame.coinCounter.field.text);
		Assert.Equal(2, PlayerPrefs.GetInt("level"));
		Screens.winLevel.OnClickButton("PlayLevel");
		Step(2);
		Assert.Equal("2", Screens.inGame.levelCounter.field.text);
		// 25 fits the tiles + 5 count of the first test, given the 20 tiles that LevelTests reads
		// for levelIndex 1.
		Assert.Equal(25, TrackDots().Count);
		// Setting the path drops the values held, so the session below reads them back from the file.
		PlayerPrefs.path = PlayerPrefs.path;
		SessionData saved = new SessionData(0, Game.enemies, true);
		Assert.Equal(2, saved.level);
		Assert.Equal(coins, saved.coins);
	}

	[Fact]
	public void StartGameHidesTheScreenAndResumes() {
		Game.GameOver();
		Step(1);
		Assert.Equal(0, GameMgr.deltaTime);
		Game.StartGame();
		Step(1);
		Assert.False(Screens.loseLevel.gameObject.activeSelf);
		Assert.True(GameMgr.deltaTime > 0);
	}

	[Fact]
	public void TutorialHintGoesOnceTheBallHasClimbed() {
		RemoveEnemies();
		TutoAnim hint = Main.GetComponentInChildren<TutoAnim>();
		Assert.NotNull(hint);
		// The hint must be mirrored on x after 61 idle frames, then removed once 60 frames of
		// dragging have carried the ball up.
		float side = hint.transform.localScale.x;
		Step(61);
		Assert.Equal(-side, hint.transform.localScale.x);
		Step(60, true);
		Assert.True(hint == null);
	}

	[Fact]
	public void BackgroundTilesWrapAsTheCameraClimbs() {
		RemoveEnemies();
		List<SpriteRenderer> tiles = new List<SpriteRenderer>();
		// This collects the renderers under every root that holds a BgMgr. A tile covers an edge
		// when its bounds span that edge's world y.
		foreach (GameObject root in Engine.roots) {
			if (root.GetComponent<BgMgr>() != null) {
				tiles.AddRange(root.GetComponentsInChildren<SpriteRenderer>());
			}
		}
		Step(240, true);
		// Viewport points (0,0,0) and (1,1,1) give the world y of the bottom and top edges of the
		// view.
		float bottom = Camera.main.ViewportToWorldPoint(Vector3.zero).y, top = Camera.main.ViewportToWorldPoint(Vector3.one).y;
		Assert.True(top > 3000);
		Assert.Contains(tiles, t => t.bounds.min.y <= bottom && t.bounds.max.y >= bottom);
		Assert.Contains(tiles, t => t.bounds.min.y <= top && t.bounds.max.y >= top);
	}

	[Fact]
	public void RotEnemyAtPhaseHalfStandsHalfATurnAway() {
		GameObject prefab = Game.levelDef.enemiesById["rot"].obj;
		EnemyRot a = UnityEngine.Object.Instantiate(prefab).GetComponent<EnemyRot>();
		EnemyRot b = UnityEngine.Object.Instantiate(prefab).GetComponent<EnemyRot>();
		a.SetPhase(0);
		b.SetPhase(.5f);
		Step(2);
		// Each rotation turns the up vector. A dot product of -1, checked to 3 decimals, means the
		// two point opposite ways, half a turn apart.
		Vector3 ua = a.transform.rotation * new Vector3(0, 1), ub = b.transform.rotation * new Vector3(0, 1);
		Assert.Equal(-1, ua.x * ub.x + ua.y * ub.y, 3);
	}

	[Fact]
	public void DecayHalvesAtHalf() {
		Assert.Equal(5, Utils.Util.Decay(10, 1, 1), 4);
	}
}
