/*
 * Holds the in-game UI references and, whenever the screen is shown, recolors the top cover image
 * to the camera background and tints the coin counter's image and text with the theme's
 * active-player color.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenInGame : ScreenUI
{
    public Counter coinCounter;
    public Counter levelCounter;
    public LevelProgress lvlProgress;
    public Image upperCache;
    public Text debugText;

    public GameObject endAnimTarget;
    public override void OnShown (bool shown)
    {
        if (shown)
        {
            upperCache.color = Camera.main.backgroundColor;
            coinCounter.GetComponentInChildren<Image>().color = GameMgr.instance.theme.activePlayer;
            coinCounter.GetComponentInChildren<Text>().color = GameMgr.instance.theme.activePlayer;
        }
    }
}
