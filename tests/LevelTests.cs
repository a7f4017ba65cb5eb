/*
 * Checks level generation away from the scenes: how LevelBuilder spreads objects over path dots,
 * and how LevelDef's numbers and enemy mix grow with the level index. Builder resets the engine
 * and makes a fresh container with the given number of dots. It then builds a LevelBuilder over
 * them with the game's type count and its empty begin and end values. Parallel runs are turned off
 * for the whole assembly, because these tests and GameTests both reset and use the same static
 * engine state.
 */
using System.Collections.Generic;
using UnityEngine;
using Paths;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LevelTests {
	static LevelBuilder Builder(int dots) {
		Engine.Reset();
		GameObject container = new GameObject("level");
		List<PathDot> list = new List<PathDot>();
		for (int i = 0; i < dots; i++) {
			list.Add(PathDot.Create(container));
		}
		return new LevelBuilder(GameMgr.TYPES_COUNT, list, GameMgr.EMPTY_BEGIN, GameMgr.EMPTY_END);
	}

	[Fact]
	public void DistributeCutsTheCountToTheFreeSegments() {
		LevelBuilder lb = Builder(20);
		lb.Distribute(GameMgr.TYPE_PLAYER, new GObjectDef(null), 100);
		// Although 100 were asked for on 20 dots, length ends at 15, and every segment gets player
		// data.
		Assert.Equal(15, lb.length);
		Assert.All(lb.segments, s => Assert.NotNull(s.GetData(GameMgr.TYPE_PLAYER)));
	}

	[Fact]
	public void RunLimitKeepsRunsShortAndLocksWhatWouldLengthenThem() {
		// max 3 also lets a placement lengthen a run whose far end borders another run.
		for (int round = 0; round < 40; round++) {
			// Rounds alternate between a run limit of 2 and 3, each on a fresh 30-dot builder.
			int max = 2 + round % 2;
			LevelBuilder lb = Builder(30);
			lb.Distribute(GameMgr.TYPE_ENEMY, new GObjectDef(null, 1, "path"), 26, max);
			List<DotLevelData> s = lb.segments;
			for (int j = 0; j < s.Count; j++) {
				// left and right count the enemy segments touching j on each side, so left + 1 +
				// right is the run that j is, or would become, part of. For example, with max 2 an
				// empty segment between two single enemies gives 1 + 1 + 1 = 3, so it must be
				// locked.
				int left = 0, right = 0;
				while (j - left - 1 >= 0 && s[j - left - 1].GetData(GameMgr.TYPE_ENEMY) != null) left++;
				while (j + right + 1 < s.Count && s[j + right + 1].GetData(GameMgr.TYPE_ENEMY) != null) right++;
				if (s[j].GetData(GameMgr.TYPE_ENEMY) != null) {
					Assert.True(left + 1 + right <= max);
				} else if (left + 1 + right > max) {
					Assert.True(s[j].GetLocked(GameMgr.TYPE_ENEMY));
				}
			}
		}
	}

	[Fact]
	public void LevelNumbersGrowWithinTheirCaps() {
		LevelDef def = new LevelDef(new GObjectDef[0]);
		Assert.Equal(15, def.tiles);
		Assert.Equal(10, def.balls);
		def.levelIndex = 1;
		Assert.Equal(20, def.tiles);
		Assert.Equal(.25f, def.changeTrackP, 4);
		Assert.Equal(25, def.enemyP);
		Assert.Equal(1, def.enemyC);
		def.levelIndex = 100;
		Assert.Equal(60, def.tiles);
		Assert.Equal(.5f, def.changeTrackP, 4);
		Assert.Equal(50, def.enemyP);
		Assert.Equal(3, def.enemyC);
		Assert.Equal(3, def.straightMax);
	}

	[Fact]
	public void EnemyCountsAddUpOverTheKindsUnlocked() {
		LevelDef def = new LevelDef(new GObjectDef[] { new GObjectDef(null, 0, "path"), new GObjectDef(null, 0, "rot") });
		string seen = "";
		foreach (int level in new int[] { 0, 1, 2 }) {
			def.levelIndex = level;
			LevelEnemyDef enemies = def.GetEnemyDef();
			enemies.total = 5;
			int sum = 0;
			enemies.ForEach((id, variant, count) => { sum += count; seen += id + variant + "x" + count + " "; });
			Assert.Equal(5, sum);
		}
		// Each level's counts add up to 5. Level 0 puts all 5 on path, while later levels split
		// them 3 to path and 2 to rot, with variant 1 at levels 0 and 1 and variant 2 at level 2.
		Assert.Equal("path1x5 path1x3 rot1x2 path2x3 rot2x2 ", seen);
		Assert.Equal("", new LevelDef(new GObjectDef[0]).GetEnemyDef().ToString());
	}
}
