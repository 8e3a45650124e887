/*
 * Builds the racket selection screen from master data, tracks which racket is highlighted against
 * the one saved as equipped, and opens the strengthen dialog with a rewarded-video level boost.
 * Initialize clones one node per master entry, and each frame Update ticks every node and runs the
 * video cooldown countdown when countStart is set. LevelUpVideoCheck asks the server for the
 * current time and compares it with the saved watch time plus one hour to choose between the video
 * button and the countdown. LevelUpVideoShow starts the ad, and LevelUpVideoReward saves the watch
 * time, grants five levels and restarts the hour-long cooldown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR;

/// <summary>
/// Node index, master-data index and selectNumber share one numbering, so selectNodes[selectNumber]
/// is the highlighted racket and setNumber is the equipped one.
/// </summary>
public class RacketSelectManager : MonoBehaviour
{
    private List<RacketSelectNode> selectNodes = new List<RacketSelectNode>();

    /// <summary>
    /// Static so another scene can set where Back returns to before this scene loads; it defaults
    /// to the title.
    /// </summary>
    public static SceneName backSceneName = SceneName.Title;

    private int setNumber;
    private int selectNumber;

    /// <summary>生成のひな形 </summary>
    [SerializeField] private RacketSelectNode selectNodeOriginal;
    /// <summary>選択用スクロールビュー </summary>
    [SerializeField] private ScrollRect selectNodeScroll;
    /// <summary>強化ダイアログ </summary>
    [SerializeField] private StrengthenDialog strengthenDialog;
    [SerializeField] private Button levelUpVideoImage;
    [SerializeField] private Image videoCoolTimeImage;
    [SerializeField] private Text videoTimeCountText;
    /// <summary>
    /// Seconds left on the video cooldown; it is only read while countStart is true.
    /// </summary>
    public float timeCount = 999999f;
    [SerializeField] private GameObject racketLevelUpVideoConfirm;
    private bool countStart = false;
    [SerializeField] private GameObject debugParent;
    private string videoLookTime = string.Empty;

    private void Start()
    {
        Initialize();
        debugParent.gameObject.SetActive(GameController.IsDebug);
    }

    /// <summary>
    /// 初期設定
    /// </summary>
    private void Initialize()
    {
        SoundManager.PlayBgm(SoundName.Bgm.BGM_Title);

        setNumber = SaveData.SelectRacketNumber;
        selectNumber = setNumber;
        // The template is made active while cloning so every copy starts active, and is hidden
        // again once the loop ends.
        selectNodeOriginal.gameObject.SetActive(true);
        RacketMst[] racketMsts = MstData.RacketMsts;
        for (int i = 0; i < racketMsts.Length; i++)
        {
            RacketSelectNode racketSelectNode = Instantiate(selectNodeOriginal);
            racketSelectNode.transform.SetParent(selectNodeOriginal.transform.parent);
            racketSelectNode.transform.localScale = Vector3.one;
            racketSelectNode.transform.localPosition = Vector3.zero;
            racketSelectNode.RacketDataSet(racketMsts[i]);
            racketSelectNode.SetNodeNumber = i;
            selectNodes.Add(racketSelectNode);
        }
        selectNodeOriginal.gameObject.SetActive(false);

        // The saved racket number is used directly as a node index, so it must be below the number
        // of master entries.
        StartCoroutine(AdjustScroll(selectNodeScroll, selectNodes[selectNumber].gameObject));

        NodeFrameSet();
    }

    private void Update()
    {
        for (int i = 0; i < selectNodes.Count; i++)
        {
            selectNodes[i].NodeUpdate();
        }
        if(countStart == false)
        {
            return;
        }
        // 動画の制限時間
        timeCount -= Time.unscaledDeltaTime;
        videoTimeCountText.text = TimeCheck.TimeStringCheck((int)timeCount);
        if (timeCount <= 0)
        {
            // Turning the video on also clears countStart, so the countdown stops once it reaches
            // zero.
            LevelUpVideoActivesSet(true);
        }
    }

    /// <summary>
    /// ラケットセット
    /// </summary>
    public void RacketSet()
    {
        // The node's own racket number is what gets saved, and the frames are then redrawn with
        // the new equipped value.
        setNumber = selectNodes[selectNumber].GetRacketNumber;
        SaveData.SelectRacketNumber = setNumber;
        NodeFrameSet();
    }

    /// <summary>
    /// ラケットデータ更新
    /// </summary>
    private void RacketDataUpdate()
    {
       for (int i = 0; i < selectNodes.Count; i++)
        {
            selectNodes[i].DataUpdate();
        }
    }

    /// <summary>
    /// ラケット切り替え
    /// </summary>
    /// <param name="nodeNumber"></param>
    public void SelectRacketChange(int nodeNumber)
    {
        selectNumber = nodeNumber;
        NodeFrameSet();
    }

    /// <summary>
    /// ノードフレーム設定
    /// </summary>
    private void NodeFrameSet()
    {
        for (int i = 0; i < selectNodes.Count; i++)
        {
            // Each node gets both numbers so it can tell the highlighted racket apart from the
            // equipped one.
            selectNodes[i].SelectRacketFrame(selectNumber, setNumber);
        }
    }

    /// <summary>
    /// 強化画面表示
    /// </summary>
    public void RacketStrengthen()
    {
        strengthenDialog.Initialize(selectNodes[selectNumber].GetRacketData, selectNodes[selectNumber].GetMaxStatus);
        LevelUpVideoCheck();
    }

    /// <summary>
    /// 強化画面閉じる
    /// </summary>
    public void CloseRacketStrengthen()
    {
        // Nodes are refreshed before the dialog hides so levels gained in it show on the list.
        RacketDataUpdate();
        strengthenDialog.gameObject.SetActive(false);
    }

    /// <summary>
    /// スクロールの位置調整
    /// </summary>
    /// <param name="scrollRect"></param>
    /// <param name="item"></param>
    /// <returns></returns>
    IEnumerator AdjustScroll(ScrollRect scrollRect, GameObject item)
    {
        // Waits a frame so the freshly created nodes have their positions before one is read.
        yield return null;
        var movementType = scrollRect.movementType;
        // Unrestricted lets the content be placed past its bounds for a moment, and the normalized
        // position is then clamped to 0..1.
        scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
        var pos = scrollRect.content.anchoredPosition;
        // Centres the item: with an 800-wide viewport and an item at x 1000, content x becomes 400
        // − 1000 = −600.
        pos.x = scrollRect.viewport.rect.width / 2 - item.transform.localPosition.x;
        scrollRect.content.anchoredPosition = pos;
        if (scrollRect.horizontalNormalizedPosition < 0f)
        {
            scrollRect.horizontalNormalizedPosition = 0f;
        }
        else if (scrollRect.horizontalNormalizedPosition > 1f)
        {
            scrollRect.horizontalNormalizedPosition = 1;
        }
        yield return null;
        // The original movement type comes back one frame later, after the clamped position has
        // been applied.
        scrollRect.movementType = movementType;
    }

    public void BackMove()
    {
        SceneChange.FadeInOut(backSceneName);
    }

    /// <summary>
    /// コイン不足遷移
    /// </summary>
    public void NotEnoughCoinMove(int usePrice)
    {
        // The shop's static settings are set before the fade so they are in place when the shop
        // scene starts.
        ShopManager.InitializeCoinShop = true;
        ShopManager.UsePrice = usePrice;
        SceneChange.FadeInOut(SceneName.Shop);
    }

    private void LevelUpVideoCheck()
    {
        // At level 100 or above the video button is hidden and no server time is requested.
        if(SaveData.GetRacketLevel(selectNodes[selectNumber].GetRacketData.id) >= 100)
        {
            levelUpVideoImage.gameObject.SetActive(false);
            return;
        }
        levelUpVideoImage.gameObject.SetActive(true);
        // The cooldown is judged on the server's time, once its reply arrives; a failed request
        // hides the video button.
        BadmintonUser.DataBaseTime(json =>
        {
            DateTime nowDateTime = DateTime.Parse(json.serverDateTime);
            levelUpVideoImage.gameObject.SetActive(true);
            // もし空のデータが入ってたら初期化する
            string setLookTime = SaveData.RacketLevelUpVideoTime;
            if(string.IsNullOrEmpty(setLookTime))
            {
                LevelUpVideoActivesSet(true);
                return;
            }
            // Saved 10:00 and server 10:20 give a limit of 11:00, so videoMove is false and
            // timeCount becomes 2400 seconds.
            DateTime saveTime = DateTime.Parse(setLookTime) + new TimeSpan(0, 1, 0, 0);
            bool videoMove = nowDateTime > saveTime ? true : false;
            // 保存した時間から、1時間超えているか
            if (videoMove == false)
            {
                timeCount = (float)(saveTime - nowDateTime).TotalSeconds;
                videoTimeCountText.text = TimeCheck.TimeStringCheck((int)timeCount);
            }
            LevelUpVideoActivesSet(videoMove);
        }, () =>
        {
            levelUpVideoImage.gameObject.SetActive(false);
        });
    }

    private void LevelUpVideoActivesSet(bool videoOn)
    {
        // Only the Button component is disabled here, so the button stays visible while the
        // cooldown image and countdown show.
        levelUpVideoImage.enabled = videoOn;
        videoCoolTimeImage.gameObject.SetActive(!videoOn);
        countStart = !videoOn;
    }

    public void LevelUpVideoConfirm()
    {
        racketLevelUpVideoConfirm.gameObject.SetActive(true);
    }

    public void LevelUpVideoShow()
    {
        // Only this request's time counts: a time kept from an earlier watch is dropped, and a
        // reply that comes after the reward replaces the device time the reward saved.
        videoLookTime = null;
        BadmintonUser.DataBaseTime(json =>
        {
            if (SaveData.RacketLevelUpVideoTime == videoLookTime) SaveData.RacketLevelUpVideoTime = json.serverDateTime;
            videoLookTime = json.serverDateTime;
        }, () =>
        {
            Debug.Log("通信失敗");
        });
        Debug.Log("動画再生判定");
        // Mute runs when the ad starts, LevelUpVideoReward only on a reward, and VideoCloseAction
        // restores sound when the ad closes.
        AdReward.Instance.RewardStart(LevelUpVideoReward, SoundMuteSet, VideoCloseAction);
    }


    public void LevelUpVideoReward()
    {
        //レベル表示を上げる
        if (string.IsNullOrEmpty(videoLookTime))
        {
            // If the server reply has not arrived yet, device local time is used, and a later
            // reply overwrites it.
            videoLookTime = DateTime.Now.ToString();
        }
        SaveData.RacketLevelUpVideoTime = videoLookTime;
        strengthenDialog.LevelAdd(5);
        levelUpVideoImage.gameObject.SetActive(true);
        // 3600 seconds matches the one-hour window LevelUpVideoCheck applies to the saved time.
        timeCount = 3600;
        LevelUpVideoActivesSet(false);
        racketLevelUpVideoConfirm.gameObject.SetActive(false);
        try
        {
            var videoType = GameHistory.VideoType.RacketLevelUp;
            // The title array is indexed by the video type value minus one, and any exception from
            // recording is caught so the reward steps above it still stand.
            GameHistory.InsertVideo(GameHistory.VideoTitleArray[(int)videoType-1],(int)videoType, 1, 1, 0, 0, 0, string.Empty);
        }
        catch
        {

        }
    }

    private void VideoCloseAction()
    {
        SoundMuteRelease();
    }

    private void SoundMuteSet()
    {
        SoundManager.Mute.Bgm = true;
        SoundManager.Mute.Se = true;
    }

    private void SoundMuteRelease()
    {
        SoundManager.ConfigSet();
    }

    /// <summary>
    /// スキルレベルを一つ上げる
    /// </summary>
    public void ForceSkillLevelUp()
    {
        int racketId = selectNodes[selectNumber].GetRacketData.id;
        int stockLevel = SaveData.GetRacketSkillLevel(racketId);
        // Only levels 1 to 9 go up: 9 becomes 10, while 0 and 10 are saved unchanged.
        if (0 < stockLevel && stockLevel < 10)
            stockLevel++;
        SaveData.SetRacketSkillLevel(racketId,stockLevel);
        RacketDataUpdate();
    }

    /// <summary>
    /// ラケットレベルアップの動画再生情報をリセットする
    /// </summary>
    public void RacketLevelUpVideoReset()
    {
        // An empty saved time makes LevelUpVideoCheck turn the video on straight away.
        SaveData.RacketLevelUpVideoTime = string.Empty;
        LevelUpVideoCheck();
    }
}
