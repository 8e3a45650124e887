/*
 * Fills the exit dialog's optional link button from server-saved settings each time the dialog is
 * enabled, and quits the application when the exit button is pressed. OnEnable splits the Japanese
 * title, English title and URL strings on the same separator and picks one random entry shared by
 * all three. It shows the button only if the feature flag is on and a usable title exists, and
 * UrlButtonOpen then opens whichever URL that pick left in the static field.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using JALNEDOR;

public class ExitDialog : MonoBehaviour
{
	#region サーバー対応用
	/// <summary>URLをボタンにするかどうか</summary>
	public static int ServerUrlButtonUse;
	/// <summary>終了時Windowのボタン文章</summary>
	public static string ServerButtonTitleString = string.Empty;
	public static string ServerButtonTitleStringEN = string.Empty;
	/// <summary>終了時Windowのボタンのリンク文章</summary>
	public static string ServerButtonUrlString = string.Empty;
	[SerializeField] private Text buttonText;
	[SerializeField] private GameObject urlButton;
	#endregion
	[SerializeField] Image leftButton;//leftButton
	[SerializeField] Image rightButton;//rightButton
	private void OnEnable()
	{
		bool nullFlag = false;
		ServerUrlButtonUse = ServerSave.ServerUrlButtonUse2;
		ServerButtonUrlString = ServerSave.ServerButtonUrlString2;
		char splitChar = '●';
		string[] splitServerTitleString = new string[0];
		string[] splitServerTitleStringEN = new string[0];
		string[] splitServerUrlString = new string[0];
		if (!string.IsNullOrEmpty(ServerSave.ServerButtonTitleString2)) splitServerTitleString = ServerSave.ServerButtonTitleString2.Split(splitChar);
		if (!string.IsNullOrEmpty(ServerSave.ServerButtonTitleStringEN2)) splitServerTitleStringEN = ServerSave.ServerButtonTitleStringEN2.Split(splitChar);
		if (!string.IsNullOrEmpty(ServerSave.ServerButtonUrlString2)) splitServerUrlString = ServerSave.ServerButtonUrlString2.Split(splitChar);
		// The three lists must have the same nonzero length so one random index lines up across
		// them; otherwise the button is hidden and the title fields keep whatever value they held
		// before.
		if (splitServerTitleString.Length != splitServerTitleStringEN.Length || splitServerTitleString.Length != splitServerUrlString.Length || splitServerTitleString.Length == 0) nullFlag = true;
		else
		{
			// The upper bound is exclusive, so with 'A●B' as the titles the index is 0 or 1.
			int useRand = UnityEngine.Random.Range(0, splitServerTitleString.Length);
			ServerButtonTitleString = splitServerTitleString[useRand].Replace("\\n", "\n");
			ServerButtonTitleStringEN = splitServerTitleStringEN[useRand].Replace("\\n", "\n");
			// Server text may carry a literal backslash-n; titles turn it into a real line break,
			// and the URL also has literal and real CRLF pairs removed first.
			ServerButtonUrlString = splitServerUrlString[useRand].Replace("\\r\\n", string.Empty).Replace("\r\n", string.Empty).Replace("\\n", "\n");
		}
        if (string.IsNullOrEmpty(ServerButtonTitleString)) { nullFlag = true; }
		if (Language.NowLanguage == Language.LANGUAGE.Japanese) buttonText.text = ServerButtonTitleString;
		else buttonText.text = ServerButtonTitleStringEN;
		// Only the value 1 turns the link on.
		if (ServerUrlButtonUse == 1 && !nullFlag) { urlButton.gameObject.SetActive(true); }
		else urlButton.gameObject.SetActive(false);
	}
    //ButtonUrlのクリック時に送るメゾット
    public void UrlButtonOpen()
	{
		if (!string.IsNullOrEmpty(ServerButtonUrlString)) Application.OpenURL(ServerButtonUrlString);
	}
	/// <summary>ゲーム終了ボタンを押した時に送る関数　GameEscape()ではなくコルーチンでアプリケーションを終了するようにしました。</summary>
	public void GameEscape()
	{
		StartCoroutine(EscapeAction());
	}

	/// <summary>GameEscape実際に終了させる処理。押すと演出でき次第終了します</summary>
	private IEnumerator EscapeAction()
	{
		// Waits one frame before quitting.
		yield return null;
		Application.Quit();
	}
}
