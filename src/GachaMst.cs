/*
 * Holds one gacha record: its id, the racket ids it can give, the diamond cost, and names and
 * guides in Japanese and English.
 */
using UnityEngine;

// MasterDataを格納するだけの空クラス

public class GachaMst {
    public int id;
    public int[] racketIds;
    public int useDiamond;
    public string gachaNameJp;
    public string gachaNameEn;
    public string gachaGuideJp;
    public string gachaGuideEn;

    public GachaMst( int id,int[] racketIds,int useDiamond,string gachaNameJp,string gachaNameEn,string gachaGuideJp, string gachaGuideEn )
    {
        this.id = id;
        // Keeps a reference to the caller's array, so later changes to that array show through
        // this record.
        this.racketIds = racketIds;
        this.useDiamond = useDiamond;
        this.gachaNameJp = gachaNameJp;
        this.gachaNameEn = gachaNameEn;
        this.gachaGuideJp = gachaGuideJp;
        this.gachaGuideEn = gachaGuideEn;
    }
}
