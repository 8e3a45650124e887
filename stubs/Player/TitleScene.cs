// The start program's scene list (Scenes.cs): what the Title, Setting and Achievement scene file would hold that its jobs need.
using UnityEngine;

public static partial class Scenes
{
    static void TitleSetup(GameObject[] roots)
    {
    }

    static void SettingSetup(GameObject[] roots)
    {
    }

    static void AchievementSetup(GameObject[] roots)
    {
    }
}
