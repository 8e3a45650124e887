/*
 * Picks one racket id at random from a gacha's list, excluding rackets whose saved skill level
 * plus copies already drawn would reach 10. GachaStart rebuilds the candidate list each call, then
 * draws uniformly; it returns 0 when every racket is excluded.
 */
using System.Collections.Generic;

using UnityEngine;

public class GachaAction : MonoBehaviour
{
    /// <summary>実行したガチャ</summary>
    private GachaMst gachaMst;
    private List<int> getRacketIds = new List<int>();

    public int GachaStart(GachaMst gachaMst, List<int> sameGachaGetRacketIds)
    {
        this.gachaMst = gachaMst;

        CheckGetRacket(sameGachaGetRacketIds);

        // Needed because indexing an empty candidate list would throw.
        if (getRacketIds.Count == 0)
        {
            return 0;
        }

        int id = GetIdCheck();

        return id;
    }

    /// <summary>
    /// 所持スキルレベルが10になっているラケットは獲得候補から外す
    /// </summary>
    private void CheckGetRacket(List<int> sameGachaGetRacketIds)
    {
        getRacketIds = new List<int>();

        for (int i = 0; i < gachaMst.racketIds.Length; i++)
        {
            int getCount = 0;

            if (sameGachaGetRacketIds != null && sameGachaGetRacketIds.Count > 0)
            {
                for (int j = 0; j < sameGachaGetRacketIds.Count; j++)
                {
                    if (sameGachaGetRacketIds[j] == gachaMst.racketIds[i])
                    {
                        getCount++;
                    }
                }
            }

            // E.g. skill level 8 with two prior copies gives 10 and is excluded; with one copy, 9
            // stays a candidate. Duplicate ids in racketIds are each added, raising their chance.
            if ((SaveData.GetRacketSkillLevel(gachaMst.racketIds[i]) + getCount) < 10)
            {
                getRacketIds.Add(gachaMst.racketIds[i]);
            }
        }
    }

    /// <summary>
    /// 獲得するラケットを確定
    /// </summary>
    private int GetIdCheck()
    {
        int id = 0;
        // The integer overload excludes the upper bound, so r stays within the list.
        int r = Random.Range(0, getRacketIds.Count);

        id = getRacketIds[r];

        return id;
    }
}
