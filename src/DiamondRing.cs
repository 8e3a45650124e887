/*
 * Runs a collectible ring that awards a random number of diamonds when the shuttle gets close.
 * Initialize rolls the amount and resets the flag and animators. HitCheckUpdate then does a box
 * proximity test and triggers GetDiamond once. GetDiamond credits SaveData, reports the amount to
 * the game controller, plays both animations and destroys the object after the get animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class DiamondRing : MonoBehaviour
{
    [SerializeField] private GameController       gameController;
    [SerializeField] private Shuttle              shuttle;
    [SerializeField] private Animator             getRingAnimation;    // リングを獲得した時のアニメーション
    [SerializeField] private Animator             ringVanishAnimation; // リングが消失するアニメーション
    private                  bool                 getDiamondCheck = false;

    private int getDiamondCount = 50; // 獲得するダイヤ個数

    public void Initialize()
    {
        //毎回、リスポーンするたびにランダムでダイヤ数が変わるようにする
        int diaRangeMin = ServerSave.DiamondRingMinGetDiamont;//ダイヤランダム取得範囲（最小値）
        int diaRangeMax = ServerSave.DiamondRingMaxGetDiamont;//ダイヤランダム取得範囲（最大値）

        if (diaRangeMax <= diaRangeMin)
        {
            //数値が逆転してたら直す
            diaRangeMax = diaRangeMin + 1;
        }
        // Integer Random.Range excludes its max, so +1 makes it inclusive; min 10 and max 10
        // becomes max 11, giving 10 or 11.
        getDiamondCount = Random.Range(diaRangeMin, diaRangeMax+1);


        getRingAnimation.enabled = false;
        ringVanishAnimation.enabled = false;
        getDiamondCheck = false;
    }

    
    public void HitCheckUpdate()
    {
        // Set on the first hit so the award can't repeat while destruction is pending.
        if (getDiamondCheck) return;

        // リングとシャトルの距離が上下左右 0.5 , 前後 0.3 以下なら、リングを獲得
        Vector3 d = shuttle.transform.position - this.transform.position;

        // This checks each axis separately, like a box rather than a sphere, and the depth
        // tolerance is tighter.
        if(Mathf.Abs(d.z) <= 0.3f && 
           Mathf.Abs(d.x) <= 0.5f && 
           Mathf.Abs(d.y) <= 0.5f)
        {
            getDiamondCheck = true;
            GetDiamond();
        }
    }
    
    
    public void GetDiamond()
    {
        SaveData.DiamondAdd(getDiamondCount);// ダイヤを加算
        gameController.GetDiamondAdd = getDiamondCount;

        // 取得時 と 消失アニメーションを再生
        getRingAnimation.enabled = true;
        ringVanishAnimation.enabled = true;

        StartCoroutine(DeleteObje());
    }

    private IEnumerator DeleteObje()
    {
        // The object stays alive until the get animation finishes.
        yield return new WaitForAnimation(getRingAnimation, 0);
        Destroy(this.gameObject);
    }
}
