using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game progress bar: the fill's x scale is the part of the level climbed.
/// </summary>
public class LevelProgress : Monob {

	public Image fill;
	public Text label;

	bool finished;

	public void Setup(int level) {
		label.text = level.ToString();
		finished = false;
		ratio = 0;
		fill.color = GameMgr.instance.theme.progress1;
	}

	/// <summary>
	/// Clamped to 0..1; ignored once the bar is finished.
	/// </summary>
	public float ratio {
		set {
			if (finished) {
				return;
			}
			Vector3 s = fill.transform.localScale;
			fill.transform.localScale = new Vector3(Mathf.Clamp01(value), s.y, s.z);
		}
	}

	public void Finish() {
		ratio = 1;
		finished = true;
		fill.color = GameMgr.instance.theme.progress2;
	}
}
