/*
 * Shows the dialog with only the newly earned medal images visible, then plays the medal-get
 * sound.
 */
using UnityEngine;
using UnityEngine.UI;

// 獲得メダル演出ダイアログクラス
public class MedalDialog : MonoBehaviour
{
	// メダル画像
	[SerializeField]
	Image[] medals;

	// 閉じるボタン
	[SerializeField]
	Button closeButton;

	// 獲得時の初期表示
	public void MedalGetInitialize(int getMedal, int oldMedal)
	{
		for (int i = 0; i < medals.Length; ++i)
		{
			// For example, oldMedal 1 and getMedal 3 show only indices 1 and 2.
			medals[i].gameObject.SetActive(oldMedal <= i && i < getMedal);
		}
		this.gameObject.SetActive(true);
		SoundManager.PlaySe(SoundName.Se.SE_MedalGet);
	}
}
