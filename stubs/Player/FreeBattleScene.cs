// The start program's scene list (Scenes.cs): what the FreeBattle scene file would hold that its jobs need.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// FreeBattle: the CPU node template holds its two frame sprites and level colours (others 0,
    /// selected 1) and its three medal icons.
    /// </summary>
    static void FreeBattleSetup(GameObject[] roots)
    {
        var manager = roots[0].GetComponent<FreeBattleManager>();
        var node = (FreeEnemySelectNode)Get(manager, "enemyNodeOriginal");
        Set(node, "frameSprite", new[] { new Sprite { name = "frame" }, new Sprite { name = "frame_select" } });
        Set(node, "levelTextColor", new[] { Color.white, Color.yellow });
        var medals = new Image[3];
        for (int i = 0; i < medals.Length; i++) medals[i] = Child<Image>(node, "Medal" + (i + 1));
        Set(node, "medals", medals);
    }
}
