using System;
using System.Collections.Generic;

/// <summary>
/// The enemy kinds of one level, with total split evenly over them.
/// </summary>
public class LevelEnemyDef {

	public int total;

	List<GObjectDef> kinds;

	public LevelEnemyDef(List<GObjectDef> kinds) {
		this.kinds = kinds;
	}

	/// <summary>
	/// Calls back (id, variant, count) for each kind given at least one.
	/// </summary>
	public void ForEach(Action<string, int, int> fun) {
		for (int i = 0; i < kinds.Count; i++) {
			int count = Count(i);
			if (count > 0) {
				fun(kinds[i].id, kinds[i].variant, count);
			}
		}
	}

	/// <summary>
	/// The remainder of the split goes to the first kinds.
	/// </summary>
	int Count(int i) {
		return total / kinds.Count + (i < total % kinds.Count ? 1 : 0);
	}

	public override string ToString() {
		string s = string.Empty;
		for (int i = 0; i < kinds.Count; i++) {
			s += (i > 0 ? "," : "") + kinds[i].id + ":" + kinds[i].variant + "x" + Count(i);
		}
		return s;
	}
}
