/*
 * Plays open and close animations on the dialog's children named Frame and Back Filter, and hides
 * the dialog once the close animation has had time to run. Enabling the object assigns the open
 * controllers, so Open only has to activate it. Close and Tap both start the close sequence, and
 * Update finishes it by deactivating the object after a countdown. The four controller sources are
 * static, so they are loaded from Resources once and shared by every dialog.
 */
using UnityEngine;

public class DialogOpenClose : MonoBehaviour
{
	public static Animator dialogFrameOpenAnim = null;
	public static Animator dialogFrameCloseAnim;
	public static Animator dialogFilterOpenAnim;
	public static Animator dialogFilterCloseAnim;
	private GameObject frame;
	private GameObject backFilter;
	private Animator frameAnim;
	private Animator backFilterAnim;
	private bool closeFlg;
	private bool tappedFlg;
	private float closeTimer = 1f;
	[SerializeField]
	private bool fast;

	private void OnEnable()
	{
		tappedFlg = false;
		closeFlg = false;
		frame = gameObject.transform.Find("Frame").gameObject;
		frameAnim = frame.GetComponent<Animator>();
		if (frameAnim == null)
		{
			frameAnim = frame.AddComponent<Animator>();
		}
		backFilter = gameObject.transform.Find("Back Filter").gameObject;
		backFilterAnim = backFilter.GetComponent<Animator>();
		if (backFilterAnim == null)
		{
			backFilterAnim = backFilter.AddComponent<Animator>();
		}
		if (dialogFrameOpenAnim == null)
		{
			var path = "Animation/DialogFrameOpenAnimation";
			dialogFrameOpenAnim = Resources.Load<Animator>(path);
		}
		if (dialogFilterOpenAnim == null)
		{
			var path = "Animation/DialogFilterOpenAnimation";
			dialogFilterOpenAnim = Resources.Load<Animator>(path);
		}
		if (dialogFrameCloseAnim == null)
		{
			var path = "Animation/DialogFrameCloseAnimation";
			dialogFrameCloseAnim = Resources.Load<Animator>(path);
		}
		if (dialogFilterCloseAnim == null)
		{
			var path = "Animation/DialogFilterCloseAnimation";
			dialogFilterCloseAnim = Resources.Load<Animator>(path);
		}
		frameAnim.runtimeAnimatorController = dialogFrameOpenAnim.runtimeAnimatorController;
		backFilterAnim.runtimeAnimatorController = dialogFilterOpenAnim.runtimeAnimatorController;
		// Fast dialogs play at 1.5 times speed, and End shortens the close countdown to match.
		if (fast)
		{
			frameAnim.speed = 1.5f;
			backFilterAnim.speed = 1.5f;
		}
	}

	public void Open()
	{
		gameObject.SetActive(true);
	}

	public void Close()
	{
		End();
	}

	public void Tap()
	{
		End();
	}

	private void End()
	{
		// Only the first close request counts; OnEnable clears the flag when the dialog is shown
		// again.
		if (tappedFlg)
		{
			return;
		}
		frameAnim.runtimeAnimatorController = null;
		frameAnim.runtimeAnimatorController = dialogFrameCloseAnim.runtimeAnimatorController;
		frameAnim.gameObject.SetActive(true);
		backFilterAnim.runtimeAnimatorController = null;
		backFilterAnim.runtimeAnimatorController = dialogFilterCloseAnim.runtimeAnimatorController;
		backFilterAnim.gameObject.SetActive(true);
		closeFlg = true;
		closeTimer = 0.5f;
		if (fast)
		{
			// 0.5 / 1.5 gives about 0.333 seconds.
			closeTimer = closeTimer / 1.5f;
		}
		tappedFlg = true;
	}

	private void Update()
	{
		if (closeFlg)
		{
			// When Time.deltaTime is zero, as with a time scale of zero, a fixed 0.015 is
			// subtracted per frame so the dialog still closes; the 0.5 second timer runs out after
			// about 34 frames.
			if (Time.deltaTime == 0)
			{
				closeTimer -= 0.015f;
			}
			else
			{
				closeTimer -= Time.deltaTime;
			}
			if (closeTimer < 0)
			{
				gameObject.SetActive(false);
				closeFlg = false;
			}
		}
	}
}
