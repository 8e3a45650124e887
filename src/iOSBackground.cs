/*
 * Waits until the scene named Title has loaded. After that, it shows the check object on each
 * frame only while the camera rect spans the full screen height or the full screen width.
 */
using UnityEngine;

public class iOSBackground : MonoBehaviour {
	[SerializeField]
	private	Camera	activeCheckCamera = null;

	[SerializeField]
	private	GameObject	activeCheckObject = null;

	private	bool	titleOkFlag = false;

	// Update is called once per frame
	void Update () {
		if( activeCheckCamera == null || activeCheckObject == null ) {
			return;
		}

		// タイトル画面ではないのでスルー
		if( titleOkFlag == false && Application.loadedLevelName == "Title" ) {
			// The flag is never reset, so the check also keeps running in later scenes.
			titleOkFlag = true;
		}
		
		if( titleOkFlag == false ) {
			return;
		}

		activeCheckObject.SetActive(
			( ( activeCheckCamera.rect.y == 0 && activeCheckCamera.rect.height == 1 ) || ( activeCheckCamera.rect.x == 0 && activeCheckCamera.rect.width == 1 ) )
		);
	}
}
