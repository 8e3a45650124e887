// The start program's scene list (Scenes.cs): what the Shop and RacketSelect scene file would hold that its jobs need.
using UnityEngine;

public static partial class Scenes
{
    static void ShopSetup(GameObject[] roots)
    {
    }

    static void RacketSelectSetup(GameObject[] roots)
    {
    }
}
