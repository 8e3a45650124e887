/*
 * Shows the server's maintenance message when this object is enabled, and only if a Japanese
 * message has been set.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using JALNEDOR;
using JALNEDOR.FeedBack;

public class MaintenanceManager : MonoBehaviour
{
    #region サーバー対応用
    /// <summary>メンテナンス時に表示する英語のメッセージ</summary>
    public static string MessageStringEN;
	#endregion
	[SerializeField] private Text serverText;

	private void OnEnable()
	{
		if (!string.IsNullOrEmpty(MessageString))
		{
			serverText.text = MessageString;
			// English uses the English message; any other language keeps the Japanese text set
			// just above.
			if (Language.NowLanguage == Language.LANGUAGE.Japanese) serverText.text = MessageString;
			else if (Language.NowLanguage == Language.LANGUAGE.English) serverText.text = MessageStringEN;
			serverText.gameObject.SetActive(true);
		}
	}
    //メンテナンス時に表示するメッセージ
    public static string MessageString = null;
}
