// The start program's scene list (Scenes.cs): what the Game scene file would hold that its jobs need.
using UnityEngine;

public static partial class Scenes
{
    static void GameSetup(GameObject[] roots)
    {
    }
}
