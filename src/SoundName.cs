/*
 * Names the BGM and SE tracks. Callers pass an entry's ToString, so a name must equal an AudioClip
 * name in SoundPool for it to play. The ME_ entries are SE clips, played through the SE sources.
 */
using UnityEngine;

public class SoundName
{
    public enum Bgm
    {
        BGM_Title,
        BGM_BattleFree,
        BGM_FreeSelect,
        BGM_BoardBattle,
    }

    public enum Se
    {
        SE_ButtonNormal,
        SE_ButtonCancel,
        SE_PlayerPoint,
        SE_EnemyPoint,
        SE_ShuttleFall,
        SE_Net,
        SE_MedalGet,
        SE_RacketStrengthen,
        SE_PurchaseCoin,
        SE_PurchaseDia,
        SE_HitNormal,
        SE_HitNormal2,
        SE_HitNormal3,
        SE_HitServe,
        SE_HitSmash,
        SE_Shake,
        SE_Shake2,
        SE_Move,
        SE_Move2,
        ME_Gacha,
        ME_StartUp,
        ME_GameStart,
        ME_ResultWin,
        ME_ResultLose,
    }
}
