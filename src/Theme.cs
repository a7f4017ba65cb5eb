/*
 * A color palette asset for the background, player, enemies, paths and progress bar, created from
 * the editor's asset menu.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New GameMode", menuName = "SCROLL/New GameMode")]
public class Theme : ScriptableObject
{
    public Color background;
    public Color playerPath;
    public Color activePlayer;
    public Color inactivePlayer;

    public Color enemySlow;
    public Color enemyFast;
    public Color enemyPath;

    public Color progress1;
    public Color progress2;
}
