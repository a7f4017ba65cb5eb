/*
 * Base UI screen that enables tracing and forwards button messages to the game manager.
 */
using UnityEngine;

public class ScreenUI : Monob
{
    public ScreenUI()
    {
		EnableTrace(true);
    }

    public virtual void OnShown(bool shown)
    {

    }

    public virtual void OnClickButton(string msg)
    {
        GameMgr.instance.SendMessage(msg);
    }
}
