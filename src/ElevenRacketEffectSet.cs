/*
 * Holds per-slot rarity particle sets and, for an in-range slot index, switches on the matching
 * rarity particle.
 */
using UnityEngine;

public class ElevenRacketEffectSet : MonoBehaviour
{
    [SerializeField]
    /// <summary>エフェクト</summary>
    private EffeSet[] rarityEffects;

    public void EffectSet(int nodeNum, int rarity)
    {
        // Out-of-range indexes are ignored instead of throwing.
        if (nodeNum < 0 || rarityEffects.Length <= nodeNum)
        {
            return;
        }

        rarityEffects[nodeNum].ParticleSet(rarity);
    }
}
