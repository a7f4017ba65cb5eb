// The host's part, as the engine would load the scenes: builds the "Init" and "Game" scenes in
// code with blank placeholder art, and the prefabs once, kept across scene loads.
using UnityEngine;
using UnityEngine.UI;
using Actors;

namespace Play {
	public static class Scenes {
		/// <summary>Handed to GameMgr.deterministic when the Game scene is built.</summary>
		public static bool deterministic;

		/// <summary>
		/// Templates built once by BuildPrefabs and handed to the GameMgr and screens of every Game
		/// build.
		/// </summary>
		static GameObject prefabs, ball, player, endLine, trail, winPrefab;
		static LineRenderer line;
		static ParticleSystem particles;
		static GObjectDef[] enemies;

		public static void Register() {
			// Build indices follow the order of registration, so Init is scene 0, the one Program
			// loads first, and Game is scene 1.
			Engine.AddScene("Init", () => new GameObject("Init").AddComponent<Init>());
			Engine.AddScene("Game", BuildGame);
		}

		/// <summary>The mouse for one frame: held and dragged up in strokes of 100 frames, the
		/// way InputMotor reads as forward.</summary>
		public static void Drag(int frame, float speed) {
			// The button is up only on frames 0, 100, 200 and so on, which ends one stroke; over
			// the next 99 frames y climbs from 100, reaching 100 + 12 * 99 = 1288 at speed 12
			// before dropping back, while x stays at the screen's middle, 540 on the default
			// 1080-wide screen.
			Input.mouseDown = frame % 100 != 0;
			Input.mousePosition = new Vector3(Screen.width / 2, 100 + speed * (frame % 100), 0);
		}

		static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0) {
			GameObject go = new GameObject(name);
			if (parent != null) {
				go.transform.parent = parent.transform;
			}
			go.transform.localPosition = new Vector3(x, y, 0);
			return go;
		}

		/// <summary>
		/// One unit per pixel, so the sprite spans w by h world units; with the camera set up in
		/// BuildGame that is w by h screen pixels.
		/// </summary>
		static SpriteRenderer Blank(GameObject go, int w, int h) {
			SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
			sr.sprite = Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(.5f, .5f), 1);
			return sr;
		}

		static void BuildPrefabs() {
			prefabs = new GameObject("prefabs");
			// The root is inactive, so the templates under it stay inactive and never run on their
			// own.
			prefabs.SetActive(false);
			Object.DontDestroyOnLoad(prefabs);
			particles = Obj("particles", prefabs).AddComponent<ParticleSystem>();

			ball = Obj("ball", prefabs);
			Ball b = ball.AddComponent<Ball>();
			b.killPS = particles;
			b.graph = Obj("graph", ball);
			Blank(b.graph, 100, 100);
			Obj("label", ball).AddComponent<Text>();
			BallEndAnim end = ball.AddComponent<BallEndAnim>();
			end.targetPS = particles;
			end.enabled = false;

			GameObject tuto = Obj("tuto", prefabs);
			Blank(tuto, 80, 80);
			// The clip lasts one second and its only event sits at its end, so OnEndAnim is sent
			// to the tuto object as the hint finishes; TutoAnim is added to that same object.
			AnimationClip clip = new AnimationClip { name = "hint", length = 1 };
			clip.AddEvent(new AnimationEvent { time = 1, functionName = "OnEndAnim" });
			tuto.AddComponent<Animation>().clip = clip;
			player = Obj("player", prefabs);
			Player p = player.AddComponent<Player>();
			p.cameraMult = .1f;
			p.cameraSpeedMax = 1000;
			p.endLevelPS = particles;
			p.tutoAnim = tuto.AddComponent<TutoAnim>();
			player.AddComponent<InputMotor>();

			line = Obj("line", prefabs).AddComponent<LineRenderer>();
			endLine = Obj("endLine", prefabs);
			endLine.AddComponent<LineRenderer>();
			trail = Obj("trail", prefabs);
			trail.AddComponent<TrailRenderer>().time = .5f;

			GameObject path = Obj("enemyPath", prefabs);
			path.AddComponent<EnemyPath>().linePrefab = Obj("enemyLine", prefabs).AddComponent<LineRenderer>();
			// The four dots make a square around the path's origin, in the order (-1,-1), (-1,1),
			// (1,1), (1,-1).
			for (int i = 1; i <= 4; i++) {
				Blank(Obj("dot" + i, path, i < 3 ? -1 : 1, i == 2 || i == 3 ? 1 : -1), 20, 20);
			}
			// enemyPath's block sits at its origin; enemyRot's sits 100 units to the right of its
			// origin.
			Block(path, 0);
			GameObject rot = Obj("enemyRot", prefabs);
			rot.AddComponent<EnemyRot>();
			Block(rot, 100);
			GameObject circle = Obj("circle", rot);
			circle.AddComponent<LineRenderer>();
			circle.AddComponent<EnemyRotLine>();
			// Order matters: LevelDef.GetEnemyDef unlocks one entry per level in array order, so
			// level 0 has only path and level 1 on has both, and it replaces the variant 0 given
			// here with 1 + level / 2, capped at 3.
			enemies = new GObjectDef[] { new GObjectDef(path, 0, "path"), new GObjectDef(rot, 0, "rot") };

			winPrefab = Obj("win", prefabs);
			winPrefab.AddComponent<Text>().text = "Level complete";
		}

		static void Block(GameObject enemy, float x) {
			GameObject block = Obj("block", enemy, x, 0);
			Blank(block, 60, 60);
			block.AddComponent<CircleCollider2D>().radius = 30;
			block.AddComponent<EnemyBlock>();
		}

		static Counter NewCounter(GameObject screen, string name, float x, float y) {
			GameObject go = Obj(name, screen, x, y);
			Counter c = go.AddComponent<Counter>();
			c.field = go.AddComponent<Text>();
			return c;
		}

		static void BuildGame() {
			// Prefabs are built on the first load of Game only; later loads reuse them.
			if (prefabs == null) {
				BuildPrefabs();
			}
			GameObject cam = Obj("Main Camera", null, 0, 0);
			// Half the screen height, 960 by default, makes the view 1920 units tall and 1920 *
			// 1080 / 1920 = 1080 wide, so one world unit is one screen pixel.
			cam.AddComponent<Camera>().orthographicSize = Screen.height / 2;

			Theme theme = ScriptableObject.CreateInstance<Theme>();
			theme.background = new Color(.1f, .1f, .2f);
			theme.playerPath = new Color(.5f, .5f, .6f);
			theme.activePlayer = new Color(1, .8f, .2f);
			theme.inactivePlayer = new Color(.6f, .6f, .6f);
			theme.enemySlow = new Color(.9f, .3f, .3f);
			theme.enemyFast = new Color(.9f, 0, .6f);
			theme.enemyPath = new Color(.4f, .2f, .2f);
			theme.progress1 = new Color(.3f, .6f, 1);
			theme.progress2 = new Color(.3f, 1, .4f);

			GameObject ui = Obj("UI", null);
			// UI, background and GameMgr are each built inactive and switched on only at the end,
			// so all their fields are set before any of their Awake methods runs.
			ui.SetActive(false);
			ui.AddComponent<Canvas>();
			ScreenMgr screens = ui.AddComponent<ScreenMgr>();
			ScreenInGame inGame = Obj("inGame", ui).AddComponent<ScreenInGame>();
			inGame.coinCounter = NewCounter(inGame.gameObject, "coins", 300, 850);
			Obj("Pict", inGame.coinCounter.gameObject, -80, 0).AddComponent<Image>();
			inGame.levelCounter = NewCounter(inGame.gameObject, "level", -300, 850);
			inGame.lvlProgress = Obj("progress", inGame.gameObject, 0, 780).AddComponent<LevelProgress>();
			inGame.lvlProgress.fill = Obj("fill", inGame.lvlProgress.gameObject).AddComponent<Image>();
			inGame.lvlProgress.label = Obj("label", inGame.lvlProgress.gameObject).AddComponent<Text>();
			inGame.upperCache = Obj("upperCache", inGame.gameObject, 0, 900).AddComponent<Image>();
			inGame.debugText = Obj("debug", inGame.gameObject, 0, -900).AddComponent<Text>();
			screens.inGame = inGame;
			screens.loseLevel = Obj("lose", ui).AddComponent<ScreenUI>();
			ScreenWinLevel win = Obj("win", ui).AddComponent<ScreenWinLevel>();
			win.winPrefab = winPrefab;
			screens.winLevel = win;
			screens.title = Obj("title", ui).AddComponent<ScreenUI>();

			GameObject bg = Obj("background", null);
			bg.SetActive(false);
			Blank(Obj("tile1", bg), Screen.width, Screen.height);
			Blank(Obj("tile2", bg), Screen.width, Screen.height);
			bg.AddComponent<BgMgr>();

			GameObject gm = Obj("GameMgr", null);
			gm.SetActive(false);
			GameMgr game = gm.AddComponent<GameMgr>();
			// Copied when the scene is built, so a change to Scenes.deterministic applies from the
			// next load of Game.
			game.deterministic = deterministic;
			game.theme = theme;
			game.playerPrefab = player;
			game.ballPrefab = ball;
			game.lineRendererPrefab = line;
			game.endLinePrefab = endLine;
			game.enemyTrailPrefab = trail;
			game.enemies = enemies;

			ui.SetActive(true);
			bg.SetActive(true);
			gm.SetActive(true);
		}
	}
}
