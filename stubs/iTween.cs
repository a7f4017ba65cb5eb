// Stand-in of the iTween plug-in (not iTween itself): alpha fades only. A tween is a component on
// its object that moves the alpha of the SpriteRenderers and UI Graphics of the object and its
// children over its time, then sends its oncomplete message to the object.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour {
	List<Component> targets = new List<Component>();
	List<float> from = new List<float>(), to = new List<float>();
	float time, elapsed;
	string oncomplete;

	public static Hashtable Hash(params object[] args) {
		Hashtable h = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			h[args[i]] = args[i + 1];
		return h;
	}

	/// <summary>Sets the alpha at once and fades back to the alpha each part had.</summary>
	public static void FadeFrom(GameObject target, float alpha, float time) {
		iTween t = Launch(target, time, null);
		for (int i = 0; i < t.targets.Count; i++) {
			t.to[i] = t.from[i];
			t.from[i] = alpha;
			SetAlpha(t.targets[i], alpha);
		}
	}

	public static void FadeTo(GameObject target, float alpha, float time) {
		FadeTo(target, Hash("alpha", alpha, "time", time));
	}

	public static void FadeTo(GameObject target, Hashtable args) {
		iTween t = Launch(target, args.ContainsKey("time") ? (float)args["time"] : 1, (string)args["oncomplete"]);
		for (int i = 0; i < t.targets.Count; i++)
			t.to[i] = (float)args["alpha"];
	}

	public static void Stop(GameObject target) {
		Stop(target, false);
	}

	public static void Stop(GameObject target, bool includechildren) {
		foreach (iTween t in target.GetComponentsInChildren<iTween>(true))
			if (includechildren || t.gameObject == target)
				Destroy(t);
	}

	static iTween Launch(GameObject target, float time, string oncomplete) {
		iTween t = target.AddComponent<iTween>();
		t.time = time;
		t.oncomplete = oncomplete;
		t.targets.AddRange(target.GetComponentsInChildren<SpriteRenderer>(true));
		t.targets.AddRange(target.GetComponentsInChildren<Graphic>(true));
		foreach (Component c in t.targets) {
			t.from.Add(c is SpriteRenderer ? ((SpriteRenderer)c).color.a : ((Graphic)c).color.a);
			t.to.Add(0);
		}
		return t;
	}

	static void SetAlpha(Component c, float alpha) {
		if (c is SpriteRenderer)
			((SpriteRenderer)c).color.a = alpha;
		else
			((Graphic)c).color.a = alpha;
	}

	void Update() {
		elapsed += Time.deltaTime;
		float k = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
		for (int i = 0; i < targets.Count; i++)
			if (targets[i] != null)
				SetAlpha(targets[i], from[i] + (to[i] - from[i]) * k);
		if (k < 1)
			return;
		Destroy(this);
		if (oncomplete != null)
			gameObject.SendMessage(oncomplete);
	}
}
