/*
 * One row of the gift list, filled in by GiftWinodw when it builds the list. Tapping the row's
 * button grants the reward through the window, asks the server to mark the gift as received, and
 * greys the row out; a successful reply destroys the row and calls the window's GetList.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using JALNEDOR;
using Json = JALNEDOR.Json;

public class GiftIndex : MonoBehaviour {
	[SerializeField] public Text textLabel;
	[SerializeField] public Text insertTimeLabel;
	[SerializeField] public Text getTimeLabel;
	[SerializeField] public Text getCountLabel;
	[SerializeField] public Image icon;
    [SerializeField] public Image background;
    [SerializeField] public GameObject getButton;
	[SerializeField] List<Sprite> presentSpriteList;

	[SerializeField] GiftWinodw giftWindow;

	public int id;
	public int presentType;
	public int elementId;
	public int elementVolume;
	public int isPending;
	/// <summary>
	/// Set once the row is claimed or shown as history; the window's Update reads it to decide
	/// which new-gift marker to show.
	/// </summary>
	public bool getFlag;

    Present present = new Present();

    private static System.Action dh;
	void Start () {
		
		Text buttonText = null;
		if (getButton != null){
			buttonText = getButton.GetComponentInChildren<Text>();
		}
        IconCheck();
	}

	void Update () {
        IconCheck();
    }

	//ボタン押したときに飛ぶ
	public void OnClick(){
		GetGift ();
		Hide ();
	}
	#region メソッド
	/// <summary>
	/// The reward is added locally before the server call is made, and taken back if that call
	/// fails, so the gift left on the server is not claimed twice.
	/// </summary>
	void GetGift () {
        giftWindow.GetItem(presentType, elementId, elementVolume);
        string generateId = MainManager.User.GenerateId;
        // 第2引数は複数可
 
        present.GetPresent(generateId, new int[] { id},
            new Action<Json.JsonBase>(GetEnd),
           () => { Debug.Log("失敗"); giftWindow.GetItem(presentType, elementId, -elementVolume); });
		gameObject.SetActive (false);
	}

	public void Hide () {
		icon.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
		background.color = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        Destroy(getButton.gameObject);
        getFlag = true;
	}

	void IconCheck(){
		// elementId is 1-based: elementId 2 picks the second sprite, and 0 or a value past the end
		// of the list leaves the sprite unchanged.
		if (elementId-1 >= 0 && elementId-1 < presentSpriteList.Count) {
			icon.sprite = presentSpriteList [elementId-1];
		}
	}

    void GetEnd(Json.JsonBase json)
    {
        Destroy(gameObject);

        giftWindow.GetList();
    }
	#endregion
}
