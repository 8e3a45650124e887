using UnityEngine;

namespace JALNEDOR.Ad {
/// <summary>
/// One row of the ad list: the placement (spot), the view to use (type, an index into the
/// launcher's view list), its share out of 100 and the language it is for (-1: every language).
/// </summary>
[System.Serializable]
public class AdParameter {
    public int type;
    public bool active = true;
    public int spot;
    public float percent;
    public int language = -1;

    public bool JudgeLanguage() {
        return language < 0 || language == (int)Language.NowLanguage;
    }
}
}
