/*
 * Spins the loading image 30 degrees every 0.05 seconds of unscaled time, so it keeps turning even
 * when time scale is zero.
 */
using UnityEngine;

public class AdLoadingEffect : MonoBehaviour {
	public GameObject loadingImage;

	private float rotateTimer = 0;
	private float angle = 30f;

	private void Update() {
		rotateTimer -= Time.unscaledDeltaTime;

		if( rotateTimer < 0 ) {
			rotateTimer = 0.05f;
			loadingImage.gameObject.transform.eulerAngles = new Vector3(0,0,loadingImage.gameObject.transform.eulerAngles.z + angle);
		}
	}
}
