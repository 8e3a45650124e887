/*
 * Shows the result screen of a multi-racket gacha draw. GachaPlaySet looks up each drawn racket's
 * rarity in the master data, forwards result index and rarity to every ElevenRacketEffectSet, and
 * fills icons and status checks where a slot exists. It then shows only the rarityObjes group
 * matching the highest rarity drawn. The screen is activated with both buttons visible but
 * disabled; ButtonOn must be called afterwards to make them usable.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

public class ElevenGachaPlayAnimation : MonoBehaviour
{
    [SerializeField]
    private RacketStatusCheck[] racketStatusCheck;
    [SerializeField]
    private Image[] resultRacketIcons;
    [SerializeField]
    private ElevenRacketEffectSet[] elevenRacketEffectSets;
    
    [SerializeField]
    private GameObject[] rarityObjes0;
    [SerializeField]
    private GameObject[] rarityObjes1;
    [SerializeField]
    private GameObject[] rarityObjes2;

    [SerializeField]
    private Button closeButton;
    [SerializeField]
    private Button oneMorePlayButton;

    public void GachaPlaySet(List<int> getRacketIds, bool oneMore)
    {
        // Starts at 0, so an empty list shows the rarity-0 group.
        int rarityMax = 0;

        for (int i = 0; i < getRacketIds.Count; i++)
        {
            int rarity = MstData.RacketMsts[MstData.RacketMstNumberFromId(getRacketIds[i])].rarity;

            for (int j = 0; j < elevenRacketEffectSets.Length; j++)
            {
                // Every effect set receives the same index and rarity; sets with fewer slots
                // ignore it.
                elevenRacketEffectSets[j].EffectSet(i, rarity);
            }

            if (rarityMax < rarity)
            {
                rarityMax = rarity;
            }

            // Results beyond the icon or status arrays get no slot but still count toward
            // rarityMax.
            if (i < resultRacketIcons.Length)
            {
                resultRacketIcons[i].sprite = ModelInfomation.Instance.GetRacketSprite(getRacketIds[i]);
            }

            if (i < racketStatusCheck.Length)
            {
                racketStatusCheck[i].Initialize(getRacketIds[i]);
            }
        }

        
        // E.g. rarities 0, 2, 1 give rarityMax 2, so only rarityObjes2 is active; a rarity above 2
        // leaves all three groups hidden.
        for (int i = 0; i < rarityObjes0.Length; i++)
        {
            rarityObjes0[i].gameObject.SetActive(rarityMax == 0);
        }

        for (int i = 0; i < rarityObjes1.Length; i++)
        {
            rarityObjes1[i].gameObject.SetActive(rarityMax == 1);
        }

        for (int i = 0; i < rarityObjes2.Length; i++)
        {
            rarityObjes2[i].gameObject.SetActive(rarityMax == 2);
        }
        

        gameObject.SetActive(true);
        oneMorePlayButton.gameObject.SetActive(oneMore);

        // Disabling the components keeps the buttons drawn but unclickable until ButtonOn.
        closeButton.enabled = false;
        oneMorePlayButton.enabled = false;
    }

    /// <summary>
    /// ボタンを有効にする
    /// </summary>
    public void ButtonOn()
    {
        closeButton.enabled = true;
        oneMorePlayButton.enabled = true;
    }
}

/// <summary>
/// Serializable so it can be edited in the Inspector as an element of an array field.
/// </summary>
[System.Serializable]
public class EffeSet
{
    /// <summary>レアリティのパーティクル0</summary>
    public GameObject rarityParticle0;
    
    /// <summary>レアリティのパーティクル1</summary>
    public GameObject rarityParticle1;
    
    /// <summary>レアリティのパーティクル2</summary>
    public GameObject rarityParticle2;

    /// <summary>
    /// For rarity 0 to 2 exactly one particle is active; any other value turns all three off.
    /// </summary>
    public void ParticleSet(int rarity)
    {
        rarityParticle0.gameObject.SetActive(rarity == 0);
        rarityParticle1.gameObject.SetActive(rarity == 1);
        rarityParticle2.gameObject.SetActive(rarity == 2);
    }
}
