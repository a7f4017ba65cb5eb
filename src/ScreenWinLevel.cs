/*
 * Spawns the win prefab under this screen each time it is shown, and destroys that instance when
 * it is hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScreenWinLevel : ScreenUI
{
    public GameObject winPrefab;
    GameObject winPrefabInstance;
    public override void OnShown(bool shown)
    {
        if (shown)
        {
            winPrefabInstance = Instantiate(winPrefab, transform);
        }
        else
        {
            Destroy(winPrefabInstance);
        }
    }
}
