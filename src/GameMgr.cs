/*
 * Builds and runs a level. Init measures the screen and creates the path dots in BuildTerrain.
 * PutInteractors then uses LevelBuilder to scatter balls and enemies over the inner segments and
 * instantiates them inactive. LevelBuilder picks random free segments per type and locks
 * neighbours so runs of one type stay within a maximum length. Each frame, Update activates
 * objects whose dots come within a screen height above the camera, publishes a delta time that is
 * zero while paused, and updates the progress bar. Start relies on the player that Init, run from
 * OnEnable, has created.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Utils;
using Actors;
using Paths;
using System;

/// <summary>
/// Holds one DotLevelData per usable dot and, for each type, the count of segments still open to
/// it; each placement or lock decrements that count.
/// </summary>
public class LevelBuilder{
	public List<DotLevelData> segments;
	private int firstIndex;
	private int lastIndex;
	private int[] availablesByType;
	private PseudoRandom rand;
	public bool DEBUG = true;

	public LevelBuilder(int types, List<PathDot> dots, int beginEmpty, int endEmpty){
		segments = new List<DotLevelData> ();
		rand = PseudoRandom.GetInstance ();
		firstIndex = beginEmpty;
		// With 10 dots and 2 empty at each end, lastIndex is 7, so dots 2 to 6 become the 5
		// segments; the exclusive bound also leaves out one dot before the trailing empties.
		lastIndex = dots.Count - endEmpty - 1;
		for (int i = firstIndex; i < lastIndex;i++){
			PathDot p = dots [i];
			p.levelData = new DotLevelData (p, types);
			segments.Add (p.levelData);
		}
		availablesByType = new int[types];
		for (int i = 0; i < types;i++){
			availablesByType[i] = segments.Count;
		}
	}
	public int length{ get { return segments.Count; } }

	private void Debug(string msg){
		if (!DEBUG)
			return;
		UnityEngine.Debug.Log (msg);
	}

	public void Distribute(int type, GObjectDef def, int count, int max = 0){
		Debug("Distribute "+count+" "+def.id+def.variant+" (type "+type+") with max = "+max);
		// Requests beyond the open count are shrunk to it, e.g. 8 balls with 5 open segments gives
		// 5.
		if (availablesByType [type] < count) {
			Debug("not anough empty segments for prefab "+def.obj+", downsizing "+count+" to "+availablesByType[type]);
			count = availablesByType [type];
		}
		for (int i = 0; i < count;i++){
			if (availablesByType [type] <= 0){
				Debug("PROBLEM!!! not enough free rooms");
				break;
			}
			// Takes the n-th segment that IsFree reports open, scanning from the start, so the
			// draw ranges over open segments only.
			int blankIndex = rand.Range(0, availablesByType[type]);
			for (int j = 0; j < segments.Count; j++){
				if (segments[j].IsFree(type)){
					if (blankIndex == 0){
						segments[j].SetData(type, def);
						availablesByType[type]--;
						if (max > 0){
							// Once the new run reaches max, the first empty segment past each end
							// is locked so the run cannot grow.
							if (ComputeConsecutives(j, type) >= max){
								LockAtEnd(j, 1, type);
								LockAtEnd(j, -1, type);
							}
							// The first empty segment at each end of the run is also checked because
							// filling it could join two runs into one longer than max.
							checkPotentialChain(j, -1, max, type);
							checkPotentialChain(j, 1, max, type);
						}
						break;
					}else{
						blankIndex--;
					}
				}
			}
		}
		// Builds a debug map: ° for locked, X for filled, . for empty.
		string s = string.Empty;
		foreach (DotLevelData d in segments) {
			if (d.GetLocked(type)){
				s += "°";
			}else if (d.GetData(type) != null){
				s += "X";
			}else {
				s += ".";
			}	
		}
		Debug("distrib = ["+s+"]");
	}

	/// <summary>
	/// Counts the filled run through origin; origin counts as one even if empty, which lets
	/// checkPotentialChain measure the run that filling an empty segment would create.
	/// </summary>
	private int ComputeConsecutives(int origin, int type){
		int count = 1;
		for (int i = origin - 1; i >= 0;i--){
			if (segments[i].GetData(type)!=null)
				count++;
			else break;
		}
		for (int i = origin + 1; i < segments.Count;i++){
			if (segments[i].GetData(type)!=null)
				count++;
			else break;
		}
		return count;
	}

	private void LockAtEnd(int origin, int inc, int type){
		// Walks outward past filled segments and handles only the first empty one; reaching either
		// end of the list locks nothing.
		for (int i = origin + inc; i>=0 && i < segments.Count;i+=inc){
			if (segments[i].GetData(type) == null){
				if (!segments[i].GetLocked(type)){
					segments[i].SetLocked(type);
					availablesByType[type]--;
				}
				return;
			}
		}
	}

	/// <summary>
	/// Walks from origin in direction inc (+1 or -1) to the first empty segment and locks it if
	/// filling it would bridge runs into more than max, e.g. max 3 with runs of 2 on both sides
	/// gives 5.
	/// </summary>
	private void checkPotentialChain(int origin, int inc, int max, int type){
		int j = origin + inc;
		while (j >= 0 && j < segments.Count && segments[j].GetData(type) != null)
			j += inc;
		if (j < 0 || j >= segments.Count)
			return;
		// A locked segment was already taken off the open count, so it is not counted twice.
		if (segments [j].GetLocked (type))
			return;
		if (ComputeConsecutives (j, type) > max) {
			segments [j].SetLocked (type);
			availablesByType[type]--;
		}
	}
}
public class GameMgr : Monob {	
	public const float RANDOM_VARIATION = 0.5f;
	public const int TYPE_PLAYER = 0;
	public const int TYPE_ENEMY = 1;
	public const int TYPES_COUNT = 2;
	/// <summary>
	/// Dots kept free of interactors at the start and end of the path.
	/// </summary>
	public const int EMPTY_BEGIN = 2;
	public const int EMPTY_END = 2;

	public static GameMgr instance;
	public int startLevel;
	public bool deterministic;
	public Theme theme;

	[HideInInspector] public float trackWidth;
	
	public GameObject playerPrefab, ballPrefab;
	public LineRenderer lineRendererPrefab;
	public GameObject endLinePrefab;
	public GameObject enemyTrailPrefab;
	public GObjectDef[] enemies;
	public GameObject winPS;

	[HideInInspector]
	public Actors.Player player;
	[HideInInspector]
	public Vector2 screenSize;
	[HideInInspector]
	public float cameraOffset;
	
	[HideInInspector]
	public SessionData session;

	[HideInInspector]
	public LevelDef levelDef;

	public bool enemiesEnabled = true;

	private ScreenMgr screenMgr;
	private PathMgr pathMgr;
	private int currentTrack;
	private PathDot lastDot;
	private GameObject levelContainer;
	private float levelHeight;
	private PseudoRandom rand;
	
	private float fpsDeltaTime;
	
	public float trackLength = 200.0f;
	public float trackAngle = 90.0f;

	private int trackMax = 1;

	/// <summary>
	/// Frame time shared with other components; it stays zero while paused so they can freeze.
	/// </summary>
	public static float deltaTime;

	private bool gamePaused;
	//================================================
	private void OnEnable(){
		Init ();
	}

	public override void Init(){
		base.Init ();
		EnableTrace (true);
		Trace ("enemiesEnabled", enemiesEnabled);
		instance = this;
		cameraOffset = 240;
		enemyTrailPrefab.transform.position = Vector3.zero;
		

		Camera.main.transform.position = new Vector3(0, 0, -100);
		Camera.main.backgroundColor = theme.background;
		session = SessionData.instance;
		// A session held in SessionData.instance is reused, so coins and level carry over scene
		// reloads; otherwise a new one starts at level 0.
		if (session == null){
			session = SessionInit ();
		}

		levelDef = session.levelDef;
		Trace ("lvl", Utils.Util.TraceObject (levelDef));
		
		// Screen size in world units from the viewport corners; Update uses its height to decide
		// how far ahead to activate objects.
		Vector3 v1 = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0));
		Vector3 v2 = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));
		screenSize.x = (v2.x - v1.x);
		screenSize.y = (v2.y - v1.y);

		pathMgr = gameObject.AddComponent<PathMgr>();
		pathMgr.linePrefab = lineRendererPrefab;

		BuildTerrain ();
		PutInteractors ();
	}

	private SessionData SessionInit(){
		float minAspect = 0.5625f;
		// On screens narrower than 0.5625, the orthographic size grows by minAspect / aspect, e.g.
		// aspect 0.45 gives ×1.25, so the visible width matches the 0.5625 case.
		if (Camera.main.aspect < minAspect)
			Camera.main.orthographicSize *= minAspect / Camera.main.aspect;

		startLevel = 0;
		session = SessionData.instance = new SessionData (startLevel, enemies, true);
		return SessionData.instance;
	}

	private void Start(){
		screenMgr = ScreenMgr.instance;

		screenMgr.inGame.levelCounter.SetValue (session.level);
		screenMgr.inGame.coinCounter.SetValue (session.coins);
		screenMgr.inGame.lvlProgress.Setup (session.level);
		screenMgr.Show (screenMgr.inGame, true);

		if (session.isStarting)
			session.isStarting = false;
		player.OnNoBall += GameOver;
	}

	private void CreateRaceLine(PathDot dot, Color c, float offsetMult = 0){
		GameObject go = Instantiate (endLinePrefab, levelContainer.transform);
		go.transform.position = dot.transform.position;
		Util.SetColor (go, c);
		// A nonzero offsetMult shifts the line along its local up by that many half track lengths.
		if (offsetMult != 0)
			go.transform.Translate(new Vector3 (0, offsetMult * trackLength * 0.5f, 0));
	}

	//========================================
	//BUILD 
	//========================================
	private void BuildTerrain(){
		// Lane spacing is the horizontal part of a segment at trackAngle, e.g. 200 at 30° gives
		// 100, and polarLength gives the matching vertical step of about 173.2, so diagonal
		// segments keep length trackLength; at 90° polarLength is 0.
		trackWidth = trackLength * Mathf.Sin (trackAngle * Mathf.Deg2Rad);
		trackWidth /= trackMax;

		if (levelContainer != null)
			Destroy (levelContainer);

		levelContainer = new GameObject ("level");
		lastDot = PathDot.Create (levelContainer);
		pathMgr.AddContainer (lastDot.gameObject);
		pathMgr.linePrefab.startColor = theme.playerPath;
		pathMgr.linePrefab.endColor = theme.playerPath;
		CreateRaceLine (lastDot, theme.playerPath);

		int straightCount = 0;

		rand = Utils.PseudoRandom.GetInstance();
		rand.deterministic = deterministic;
		// The seed depends on the level index, so each level draws from its own seed.
		rand.SetSeed (1234 + levelDef.levelIndex);
		int lastDirection=0, direction;
		float polarLength = Mathf.Sqrt (trackLength * trackLength - trackWidth * trackWidth);
		// Creates tiles + EMPTY_BEGIN + EMPTY_END dots after the start dot.
		for (int i = 0; i <= levelDef.tiles + EMPTY_BEGIN + EMPTY_END - 1; i++){
			PathDot d = PathDot.Create(levelContainer);
			direction = 0;
			if (i == 0){

			}else if (i >= levelDef.tiles - 1 - trackMax){
				if (currentTrack != 0)
					direction = currentTrack > 0 ? -1 : 1;
			}else if (straightCount >= levelDef.straightMax || rand.Range (0.0f, 1.0f) < levelDef.changeTrackP) {
				straightCount = 0;
				if (currentTrack == trackMax)
					direction = -1;
				else if (currentTrack == -trackMax)
					direction = 1;
				else
					direction = rand.Range (0.0f, 1.0f) < 0.5f ? -1 : 1;
			} else
				straightCount++;
			
			currentTrack += direction;	
			float ypos = direction == 0 ? trackLength : polarLength;
			
			// x depends only on the lane, while y accumulates from the previous dot.
			d.transform.Translate (currentTrack * trackWidth, lastDot.transform.position.y + ypos, 0);
			
			pathMgr.AddContainer (d.gameObject);
			lastDot = d;
		}
		CreateRaceLine (lastDot, theme.playerPath);
		// Because y grows along the path, levelHeight comes out negative; Update takes the
		// absolute value of the ratio.
		levelHeight = pathMgr.dotList [0].transform.position.y - pathMgr.dotList [pathMgr.dotList.Count - 1].transform.position.y;
		lastDot.SetNext (null);
	}

	private void PutInteractors(){
		GameObject prefab = null;
		LevelBuilder lb = new LevelBuilder (TYPES_COUNT, pathMgr.dotList, EMPTY_BEGIN, EMPTY_END);
		// Ball count is levelDef.balls percent of the segments, e.g. 20 over 40 segments gives 8.
		lb.Distribute (TYPE_PLAYER, new GObjectDef (ballPrefab), Mathf.RoundToInt (levelDef.balls * lb.length / 100f));
		
		LevelEnemyDef def = levelDef.GetEnemyDef();
		def.total = Mathf.RoundToInt (levelDef.enemyP * lb.length / 100f);
		Trace ("enemydef = ", def.ToString());

		// Each enemy name and variant is placed with its own count, with runs capped at enemyC
		// consecutive enemies.
		def.ForEach( (name, variant, count) => {
			prefab = levelDef.enemiesById[name].obj;
			lb.Distribute(TYPE_ENEMY, new GObjectDef(prefab, variant, name), count, levelDef.enemyC);
		});

		// Instantiates everything placed; each object stays inactive until Update reaches its dot.
		foreach (DotLevelData data in lb.segments) {
			data.ForEachData((u) => {
				CreateGObject(u.obj , data.dot, u.variant);
			});
		}

		player = Instantiate (playerPrefab).GetComponent<Actors.Player>();
		// The player's first ball sits on the first dot, which lies in the empty start zone
		// outside the builder's segments.
		GObject go = CreateGObject(ballPrefab, pathMgr.dotList[0]);
		player.mainBall = go.GetComponent<Ball> ();
		player.Init();
	}

	private GObject CreateGObject(GameObject prefab, PathDot dot, int variant = 0){
		if (prefab == null)
			return null;
		GObject gbj = Instantiate (prefab, levelContainer.transform).GetComponent<GObject>();
		if (gbj == null) {
			Debug.LogWarning ("prefab " + prefab + " is not a GObject.");
			return null;
		}
		// Requires dot.next; objects sit at the segment midpoint and, when orientToPath is set,
		// turn so their local up points along it, the −90 converting from the x axis.
		Vector3 dir = dot.next.transform.position - dot.transform.position;
		gbj.gameObject.transform.position = (dot.transform.position + dot.next.transform.position)*0.5f;

		if (gbj.orientToPath)
			gbj.gameObject.transform.rotation = Quaternion.Euler (0,0,Mathf.Atan2 (dir.y,dir.x) * Mathf.Rad2Deg - 90);
		
		gbj.dot = dot;
		gbj.variant = variant;
		gbj.Init ();
		// Starts hidden; Activate turns it on once its dot nears the screen.
		gbj.gameObject.SetActive (false);

		// Dots outside the builder's range, such as the first dot for the main ball, get level
		// data here.
		if (dot.levelData == null)
			dot.levelData = new DotLevelData (dot, TYPES_COUNT);
		
		dot.levelData.SetData(gbj.type, new GObjectDef(gbj.gameObject, variant));
		return gbj;
	}
	
	public void Console(string msg){
		screenMgr.inGame.debugText.text = msg;
	}
	
	private void Update(){
		PathDot d = pathMgr.Current();
		// Steps through dots from PathMgr's current one while each lies within one screen height
		// above the camera, activating their objects with a random phase.
		while (d){
			if (d.transform.position.y < Camera.main.transform.position.y + screenSize.y){
				if (d.levelData != null){
					d.levelData.ForEachData(u =>{
						Activate(u.obj, -1);
					});
				}
				d = pathMgr.Next();
			}else break;		
		}
		//==================
		if (gamePaused){
			deltaTime = 0;
			return;
		}
		deltaTime = Time.deltaTime;
		// Exponential smoothing: each frame moves the average 20% toward the latest unscaled frame
		// time.
		fpsDeltaTime += (Time.unscaledDeltaTime - fpsDeltaTime) * 0.2f; 
		
		
		float ratio = (Camera.main.transform.position.y - (pathMgr.dotList[0].transform.position.x+cameraOffset))/levelHeight;
		screenMgr.inGame.lvlProgress.ratio = Mathf.Abs(ratio);
	}

	public void Activate(GameObject obj, float phase = -1){

		if (obj == null)
			return;
		if (obj.activeInHierarchy)
			return;

		obj.SetActive (true);

		GObject go = obj.GetComponent<GObject>();
		if (go != null) {
			// A negative phase means pick one at random.
			if (phase < 0)
				phase = rand.Range(0.0f, 1.0f);
			go.SetPhase (phase);
			// An enemy also activates the enemy on the next dot with the same phase, so a run of
			// enemies starts in sync; the recursion stops at a dot without an enemy or at an
			// already active object.
			if (go.type == TYPE_ENEMY && go.dot != null && go.dot.next != null && go.dot.next.levelData != null){
				GObjectDef def = go.dot.next.levelData.GetData(TYPE_ENEMY);
				if (def != null){
					Activate(def.obj, phase);
				}
			}
		}
	}

	private string FormatTime(float t){
		string s = string.Empty;
		// E.g. 75.5 gives 1 min, 15 s, 50 cents, shown as 01:15:50; under a minute the minutes are
		// left out.
		int min = Mathf.FloorToInt (t / 60);
		t -= min * 60;
		int sec = Mathf.FloorToInt (t);
		t -= sec;
		int cent = Mathf.FloorToInt (t * 100);
		if (min > 0)
			s += string.Format ("{0:D2}:", min);
		s += string.Format ("{0:D2}:{1:D2}", sec, cent);
		return s;
	}
	
	public void OnCoin(){
		session.coins ++;
		screenMgr.inGame.coinCounter.SetValue (session.coins);
	}
	
	public void PlayLevel(){
		Trace ("playlevel");
		screenMgr.Navigate (null);
		// Reloading the scene rebuilds the level through Init, while the session object keeps
		// level and coins.
		SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex); 
		gamePaused = false;
	}
	
	public void GameOver(){
		Trace ("GameOver");
		// Pausing makes Update publish a zero deltaTime.
		gamePaused = true;
		screenMgr.Navigate(screenMgr.loseLevel);
	}

	public void Win(){
		Trace ("Win");
		session.level ++;
		screenMgr.Navigate (screenMgr.winLevel);
	}

	public void StartGame(){
		Trace ("StartGame");
		gamePaused= false;
		screenMgr.Navigate (null);
	}
}	
