/*
 * Fits a camera's viewport so that a fixed-aspect region, 9 by 16 by default, is fully visible on
 * any screen, adding bars at the sides or at the top and bottom instead of stretching. Both sizes
 * are reduced to a short-over-long ratio, and whichever of input and screen is more elongated
 * decides which axis shrinks. Reset uses the camera on the same object when none is set and reruns
 * the fit; it runs on enable and on every inspector change, in edit mode too.
 */
using UnityEngine;

/// <summary>
/// AdjustAspectをカメラにつけると、どのデバイスのサイズが違っても同じ広さのワールド座標を写せるようになります。
/// width : Camera.mainに写したいワールド座標の横幅
/// height : Camera.mainに写したいワールド座標の縦幅
/// 例 : 1000と700にすれば、横幅が1000,縦幅が700のワールド座標があった場合、その位置を上下左右に余りがあったとしても写すことが出来ます。
/// </summary>
[ExecuteInEditMode]
public class AdjustAspect : MonoBehaviour {
    public const float Width = 9f;
    public const float Height = 16f;
    public Camera target;
    public float width = Width;
    public float height = Height;
    private Vector2 oldScreenSize;

    void OnEnable() {
        Reset();
    }
    void OnValidate() {
        Reset();
    }

    void Update() {

    }

    /// <summary>
    /// インスペクターのWidthまたはHeightの表示を右クリックすることでResetをすることが出来ます。
    /// </summary>
    public void Reset() {
        if (target == null) {
            target = this.gameObject.GetComponent<Camera>();
        }
        Adjust(target, width, height);
    }

    public static void Adjust(Camera camera, float width, float height) {
        if (camera == null) {
            Debug.Log("cameraが設定されていません。");
            return;
        }

        // z holds the short side over the long side, so it is at most 1 and both aspects compare
        // regardless of orientation; 9 by 16 gives 0.5625.
        Vector3 inputSize = Vector3.zero;
        if (width > height) {
            inputSize.Set(width, height, height / width);
        } else {
            inputSize.Set(width, height, width / height);
        }

        Vector3 virtualSize = Vector3.zero;
        if (Screen.width > Screen.height) {
            virtualSize.Set(Screen.width, Screen.height, (float)Screen.height / Screen.width);
        } else {
            virtualSize.Set(Screen.width, Screen.height, (float)Screen.width / Screen.height);
        }

        Vector2 modifier = Vector2.zero;
        // Example with input 9x16 (0.5625): a 1080x2400 portrait screen (0.45) is more elongated,
        // so the height becomes 1080/9*16/2400 = 0.8; a 1536x2048 screen (0.75) takes the else
        // branch, and the width becomes 2048/16*9/1536 = 0.75.
        if (inputSize.z > virtualSize.z) {
            // 入力サイズよりデバイスサイズの方が縦横比が大きい
            if (virtualSize.x > virtualSize.y) {
                // 画面が横長
                modifier.Set(virtualSize.y / inputSize.y * inputSize.x / virtualSize.x, 1);
            } else {
                // 画面が縦長
                modifier.Set(1, virtualSize.x / inputSize.x * inputSize.y / virtualSize.y);
            }
        } else {
            // Square input here means a square screen as well, which gets the full rect.
            if (inputSize.x > inputSize.y) {
                // 入力サイズが横長
                modifier.Set(1, virtualSize.x / inputSize.x * inputSize.y / virtualSize.y);
            } else if (inputSize.x < inputSize.y) {
                // 入力サイズが縦長
                modifier.Set(virtualSize.y / inputSize.y * inputSize.x / virtualSize.x, 1);
            } else {
                // 入力サイズが正方形
                modifier.Set(1, 1);
            }
        }

        // Centres the shrunken rect: a height of 0.8 starts at y 0.1, leaving equal bars of 0.1
        // above and below.
        camera.rect = new Rect((1 - modifier.x) * 0.5f, (1 - modifier.y) * 0.5f, modifier.x, modifier.y);
    }

    public static void Adjust(Camera camera) {
        Adjust(camera, Width, Height);
    }

    public static void Adjust(GameObject camera) {
        if (camera == null) {
            Debug.Log("cameraが設定されていません。");
            return;
        }
        var cameraComponent = camera.GetComponent<Camera>();
        if (cameraComponent == null) {
            Debug.Log("gameObjectにCameraのComponentが付いていません。");
            return;
        }

        // camera is still the GameObject here, so this resolves to the GameObject overload, which
        // repeats both checks before fitting.
        Adjust(camera, Width, Height);
    }

    public static void Adjust(GameObject camera, float width, float height) {
        if (camera == null) {
            Debug.Log("cameraが設定されていません。");
            return;
        }
        var cameraComponent = camera.GetComponent<Camera>();
        if (cameraComponent == null) {
            Debug.Log("gameObjectにCameraのComponentが付いていません。");
            return;
        }
        Adjust(cameraComponent, width, height);
    }
}
