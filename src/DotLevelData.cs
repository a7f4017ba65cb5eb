/*
 * Holds one slot per object type for a path dot. A slot is null when free, holds a definition, or
 * is locked by the FORBIDDEN sentinel.
 */
using System;
using Paths;

public class DotLevelData {
	
	public PathDot dot;
	public GObjectDef[] datas; //1 per type
	
	/// <summary>
	/// Each instance has its own sentinel, and it is compared by reference.
	/// </summary>
	GObjectDef FORBIDDEN = new GObjectDef(null, 0, "FORBIDDEN");

	public DotLevelData(PathDot p, int typesCount) {
		dot = p;
		datas = new GObjectDef[typesCount];
	}

	public void SetData(int t, GObjectDef obj) {
		datas[t] = obj;
	}

	public GObjectDef GetData(int t) {
		// Locked slots also read as null, so use GetLocked or IsFree to tell locked from free.
		if (datas[t] == FORBIDDEN) {
			return null;
		}
		return datas[t];
	}

	public void ForEachData(Action<GObjectDef> fun) {
		for (int i = 0; i < datas.Length; i++) {
			if (datas[i] != null && datas[i] != FORBIDDEN) {
				fun(datas[i]);
			}
		}
	}

	public bool GetLocked(int t) {
		return datas[t] == FORBIDDEN;
	}

	public void SetLocked(int t) {
		datas[t] = FORBIDDEN;
	}

	public bool IsFree(int t) {
		return datas[t] == null;
	}
}
