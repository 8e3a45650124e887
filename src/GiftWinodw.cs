/*
 * Runs the gift box screen with two tabs, unclaimed gifts and received history, each backed by its
 * own list of rows cloned from a hidden template. GetList and GetHistory flip historyFlag, tint
 * the tabs, clear their own rows, hide the other tab's rows and send a request. The success
 * callbacks build rows through CreateIndex only if their tab is still selected. GetItem applies
 * rewards to the saved balances and is also called with a negative amount to roll one back, while
 * Update keeps the new-gift markers in step with unclaimed rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using JALNEDOR;
using ProductParametor;

public class GiftWinodw : MonoBehaviour {
    [Serializable]
    public class Data
    {
        int page_max;
        public Present[] list;
        [Serializable]
        public class Present
        {
            public int id;
            public string userId;
            public int senderId;
            public int presentType;
            public int elementId;
            public int elementVolume;
            public int isPending;
            public string insertDatetime;
            public string presentGetTime;
            public string userMessage;
        }
	}

	[SerializeField] public Image giftTabSprite;//giftTabSprite
	[SerializeField] public Image recordTabSprite;//recordTabSprite
	[SerializeField] public Text giftTabLabel;
	[SerializeField] public Text recordTabLabel;

	[SerializeField] public GiftIndex indexOriginal;

	const float indexHeight = 105.0f;
	public List<GameObject> newIconList;

	private List<GiftIndex> indexList = new List<GiftIndex>();
	private List<GiftIndex> indexHistoryList = new List<GiftIndex>();
	/// <summary>
	/// True means the history tab is selected; it starts true so the first GetList call passes its
	/// guard.
	/// </summary>
	bool historyFlag = true;

    Present present = new Present();

    private int itemKind = 2;

	// Use this for initialization
	void Start () {
		if (newIconList != null && newIconList.Count > 0) {
			for (int i = 0; i < newIconList.Count; i++) {
				if (newIconList[i] != null) {
					newIconList[i].gameObject.SetActive (false);
				}
			}
		}
		Initialize ();
	}

    public  void Initialize()
    {
        if (indexOriginal.gameObject.activeSelf)
        {
            indexOriginal.gameObject.SetActive(false);
        }
        if (!string.IsNullOrEmpty(SaveData.GenerateId)) { GetList(); }//リンカーアリーナのタイトルシーンで呼ぶとGenerateIdは空なので失敗
    }
	
	// Update is called once per frame
	void Update () {
		// While the gift tab is shown, the first unclaimed row at index i turns on newIconList[i],
		// if that marker exists, and the method returns; otherwise every marker is turned off.
		// With row 0 claimed and row 1 unclaimed, marker 1 goes on.
		if (indexList.Count > 0) {
			for (int i = 0; i < indexList.Count; i++) {
				if (!historyFlag && !indexList[i].getFlag) {
					if (newIconList.Count > i) {
						newIconList[i].gameObject.SetActive (true);
					}
					return;
				}
			}
			for (int i = 0; i < newIconList.Count; i++) {
				if (newIconList.Count > i)
				{
					newIconList[i].gameObject.SetActive(false);
				}
			}
		}
	}

	void ChangeTabColor () {
		// While history is shown the gift tab is grey and the record tab white, and the other way
		// round on the gift tab.
		giftTabSprite.color = historyFlag ? Color.gray : Color.white;
		recordTabSprite.color = !historyFlag ? Color.gray : Color.white;
    }

	//プレゼントBOX取得
	public void GetList (){
        // Acts only when switching from the history tab; while the gift tab is already selected
        // the call returns at once.
        if (!historyFlag) {
			return;
		}
		historyFlag = false;
		ChangeTabColor ();

        for (int i = 0; i < indexList.Count; i++)
        {
            if (indexList[i] == null) { continue; }
            Destroy(indexList[i].gameObject);
        }
        indexList.Clear();

		//destroy history
		HideIndexList (indexHistoryList);

        string generateId = SaveData.GenerateId;

        // A failed request gives the tab back, so tapping it again retries.
        present.LoadPresentList(generateId, new System.Action<JALNEDOR.PresentJson>(GetListSuccess), () => historyFlag = true);
	}

    //プレゼントボックス取得成
    void GetListSuccess(JALNEDOR.PresentJson presentJson)
    {
        // A destroyed MonoBehaviour compares equal to null in Unity, so a reply that lands after
        // the screen is gone is dropped.
        if (this == null)
        {
            Debug.Log("<color=yellow>途中で遷移した</color>");
            return;
        }
        // A reply that arrives after the history tab was opened is not shown over it.
        if (historyFlag) { return; }
        //プレゼントリストjsonのresultpresent_listデータがここに入る
        List<PresentDto> presentList = presentJson.presentList;
        CreateIndex(presentList, indexList);
        for (int i = 0; i < indexList.Count; i++)
        {
            indexList[i].getTimeLabel.text = string.Empty;
        }
        // Markers all go on when any row was created and all off when the list is empty; Update
        // adjusts them on later frames.
        bool createFlag  = indexList.Count > 0;
        for (int i = 0; i < newIconList.Count; i++)
        {
            newIconList[i].gameObject.SetActive(createFlag);
        }
    }

	//履歴取得
	public void GetHistory (){
		// Mirrors GetList: it acts only when leaving the gift tab, and a failed request hands the
		// gift tab back.
		if (historyFlag) {
			return;
		}
		historyFlag = true;
		ChangeTabColor ();

		for (int i = 0; i < indexHistoryList.Count; i++) {
			Destroy (indexHistoryList[i].gameObject);
		}
		indexHistoryList.Clear ();

		//destroy giftbox
		HideIndexList (indexList);

        string generateId = SaveData.GenerateId;
        present.LoadPresentHistoryList(generateId, new Action<JALNEDOR.PresentJson>(GetHistorySuccess), () => historyFlag = false);
    }

    void GetHistorySuccess(JALNEDOR.PresentJson presentJson)
    {
        if (!historyFlag) { return; }
        //プレゼントリストjsonのresultpresent_historyデータがここに入る
        List<PresentDto> presentList = presentJson.presentList;

        CreateIndex(presentList, indexHistoryList);
        for (int i = 0; i < indexHistoryList.Count; i++)
        {
            // History rows are greyed and lose their claim button through Hide, which also marks
            // them as claimed.
            indexHistoryList[i].Hide();
            indexHistoryList[i].insertTimeLabel.text = string.Empty;
        }
    }

	void HideIndexList (List<GiftIndex> hideIndexList) {
		for (int i = 0, max = hideIndexList.Count; i < max; i++) {
			if (hideIndexList[i] == null) {
				continue;
			}
			hideIndexList[i].gameObject.SetActive (false);
		}
	}

	//インデックス生成
	void CreateIndex(List<PresentDto> dtoList, List<GiftIndex> indexList) {
        // Stops when the window itself has been destroyed.
        if (this == null) { return; }

        if (dtoList == null || dtoList.Count <= 0) {
            return;
		}
		for ( int i = 0; i < dtoList.Count; i++ ) {
			// 既存のindexをコピーする	
			GiftIndex index = Instantiate(indexOriginal);
			index.transform.parent = indexOriginal.transform.parent;
			index.transform.localScale = indexOriginal.transform.localScale;
			// Each new row sits indexHeight below the previous one: the third row, with two
			// already in the list, is 210 units below the template.
			index.transform.localPosition = indexOriginal.transform.localPosition + Vector3.down * indexHeight * indexList.Count;
			index.gameObject.SetActive (true);
            index.textLabel.text =  dtoList[i].description;
			index.insertTimeLabel.text = (dtoList [i].start).ToString();
			index.getTimeLabel.text = dtoList [i].Start.ToString ();
			index.id = dtoList [i].id;
			// presentType and elementId both come from itemId, so GetItem's switch sees 1 as
			// diamonds and 2 as coins.
			index.presentType = dtoList [i].itemId;
			index.elementId = dtoList [i].itemId;
			index.elementVolume = dtoList [i].count;
			index.getCountLabel.text = index.elementVolume.ToString();

			var date = dtoList[i].Start;
			var formatDate = date.ToString("yyyy-MM-dd HH:mm:ss");
			// Both time labels end up as the Start value in this format, replacing the plain
			// ToString text set above.
			index.insertTimeLabel.text  = formatDate;

			date = dtoList[i].Start;
			formatDate = date.ToString("yyyy-MM-dd HH:mm:ss");
			index.getTimeLabel.text  = formatDate;

			if (string.IsNullOrEmpty(index.icon.sprite.name)) {
				Destroy (index.getButton.gameObject); 
			}
			if (historyFlag)
			{
				index.getButton.gameObject.SetActive (false);
			}
			// Claim buttons stay only for item ids 1 through itemKind, which is 2.
			if (dtoList[i].itemId <= 0 || dtoList[i].itemId > itemKind)
			{
				index.getButton.gameObject.SetActive (false);
			}
			indexList.Add(index);
		}
	}

	//プレゼントを取得するタイミングで呼ばれるアイテムごと付与処理
	public void GetItem(int presentType, int elementId, int elementVolume) {
		// presentType is not used; a negative elementVolume subtracts, which is how a failed claim
		// is undone.
		switch (elementId) {
			case 1:
				SaveData.Diamond += elementVolume;
					break;
			case 2:
				SaveData.Coin += elementVolume;
					break;
			default:
					break;
		}
	}
	//ボタンでタブを再度抑したとき
	void ClickOpenButton() {
		GetList();
	}
}
