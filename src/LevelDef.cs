using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The numbers of one level, worked out from its 0-based index, and the enemy kinds by id.
/// </summary>
public class LevelDef {

	public Dictionary<string, GObjectDef> enemiesById = new Dictionary<string, GObjectDef>();
	public int tiles;
	public int straightMax;
	public float changeTrackP;
	/// <summary>
	/// balls and enemyP are percentages of segments; enemyC is the most enemies in a row.
	/// </summary>
	public float balls;
	public float enemyP;
	public int enemyC;

	GObjectDef[] enemies;
	int _levelIndex;

	public LevelDef(GObjectDef[] enemies) {
		this.enemies = enemies;
		foreach (GObjectDef def in enemies) {
			enemiesById[def.id] = def;
		}
		levelIndex = 0;
	}

	public int levelIndex {
		get { return _levelIndex; }
		set {
			_levelIndex = value;
			tiles = Mathf.Min(15 + 5 * value, 60);
			straightMax = 3;
			changeTrackP = Mathf.Min(0.2f + 0.05f * value, 0.5f);
			balls = 10;
			enemyP = Mathf.Min(20 + 5 * value, 50);
			enemyC = Mathf.Min(1 + value / 2, 3);
		}
	}

	/// <summary>
	/// One more kind of the enemies array unlocks each level; once all are in, every kind moves
	/// up a variant, up to 3.
	/// </summary>
	public LevelEnemyDef GetEnemyDef() {
		List<GObjectDef> kinds = new List<GObjectDef>();
		for (int i = 0; i < enemies.Length && i <= _levelIndex; i++) {
			kinds.Add(new GObjectDef(enemies[i].obj, Mathf.Min(1 + _levelIndex / enemies.Length, 3), enemies[i].id));
		}
		return new LevelEnemyDef(kinds);
	}
}
