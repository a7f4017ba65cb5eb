/*
 * Keeps a single screen manager that survives scene loads and owns four UI screens, which it
 * initializes and hides at startup. Navigate hides the screen it last showed before showing the
 * new one. Show fades a screen in with iTween, or stops its tweens when hiding, then toggles its
 * active state and tells it through OnShown.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenMgr : Monob {

	public ScreenInGame inGame;
    public ScreenUI loseLevel;
    public ScreenUI winLevel;
    public ScreenUI title;

	public static ScreenMgr instance;

	List<ScreenUI> screens = new List<ScreenUI>();

	// Use this for initialization
	void Awake () {
        // A later copy destroys its own game object, so the first instance stays the only one.
        if (instance !=null)
        {
            Destroy(gameObject);
            return;
        }
        Init();
	}

    public override void Init()
    {
        base.Init();
        instance = this;
        DontDestroyOnLoad(gameObject);
        screens.Add (inGame);
        screens.Add(loseLevel);
        screens.Add(winLevel);
        screens.Add(title);
        // Each listed screen must be assigned, because it is initialized and deactivated here and
        // nothing shows until Show or Navigate runs.
        foreach (var sc in screens)
        {
            sc.Init();
            sc.gameObject.SetActive(false);
        }
    }

#region screen init
    ScreenUI current;

    public void Show(ScreenUI screen, bool visible=true) {
        if (visible) {
            // The zero-time fade from alpha 0 is stopped right away so the screen starts
            // transparent, then it fades to opaque over one second.
            iTween.FadeFrom (screen.gameObject, 0, 0);
            iTween.Stop (screen.gameObject);
            iTween.FadeTo (screen.gameObject, 1, 1);
        } else
            iTween.Stop (screen.gameObject, true);
		screen.gameObject.SetActive (visible);
		screen.OnShown (visible);
    }

    public void Navigate(ScreenUI screen)
    {
        if (current != null)
            Show(current, false);
        current = screen;
        if (current != null)
        {
            Show(current, true);
        }
    }




#endregion

}
