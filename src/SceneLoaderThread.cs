/*
 * Runs a scene change as a per-frame state machine. Each public entry point passes the target and
 * an ISceneLoadEvent to Initialize with one of three step methods (first scene, synchronous
 * change, asynchronous change), and that step's first phase runs at once. Update then calls the
 * step every frame while mode counts phases. Each step waits on the callback's effect methods
 * before advancing, and its last phase calls LoadEnd and then End.
 */
using JALNEDOR;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// scene遷移クラス
/// </summary>
public class SceneLoaderThread : MonoBehaviour
{
    /// <summary>
    /// True from Initialize until End runs in the final phase.
    /// </summary>
    public bool IsActive { get; private set; }

    /// <summary>
    /// An empty name makes the step methods load by sceneBuildIndex; the name overloads pass 0 for
    /// the index.
    /// </summary>
    private string sceneName = string.Empty;                         // sceneName
    private int sceneBuildIndex;                                //シーンのIndex
    private ISceneLoadEvent iSceneLoadEvent;                     // sceneの通常のイベント
    /// <summary>
    /// Step method chosen by the entry point; Update calls it every frame while it is non-null.
    /// </summary>
    private System.Action update;                               // scene切り替えに必要な通常のイベント
    /// <summary>
    /// Phase counter that the chosen step method switches on and advances by one.
    /// </summary>
    private int mode;                                           // 現在の遷移状態
    /// <summary>
    /// Set only by the async path, which holds scene activation back until loading reaches 0.9.
    /// </summary>
    private AsyncOperation asyncOperation;                      // 非同期ロードの正常性チェック

    /// <summary>
    /// 初期化
    /// </summary>
    private void Initialize(int sceneBuildIndex, string sceneName, ISceneLoadEvent iSceneLoadEvent, Action update)
    {
        IsActive = true;
        this.sceneBuildIndex = sceneBuildIndex;
        this.sceneName = sceneName;
        this.iSceneLoadEvent = iSceneLoadEvent;
        this.update = update;
        // The object must be active for Unity to call Update, which runs every phase after the
        // first.
        gameObject.SetActive(true);
        // Reset so the chosen step method starts at its first phase.
        mode = 0;

        // 最初の一度だけ呼ぶ
        this.update();
    }

    /// <summary>
    /// フレーム毎に呼ばれる
    /// </summary>
    private void Update()
    {
        //シーン切り替え中だけ呼ばれる
        if (update == null)
        {
            return;
        }
        update();
    }

    /// <summary>
    /// Clears every field except update and deactivates the object; since Unity does not call
    /// Update on an inactive object, the leftover delegate stays idle until the next Initialize
    /// replaces it.
    /// </summary>
    private void End()
    {
        sceneBuildIndex = 0;
        sceneName = string.Empty;
        iSceneLoadEvent = null;
        mode = 0;
        asyncOperation = null;
        gameObject.SetActive(false);
        IsActive = false;
    }



    public void FirstScene(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent)
    {
        Initialize(sceneBuildIndex, string.Empty, iSceneLoadEvent, FirstSceneUpdate);
    }

    public void FirstScene(string sceneName, ISceneLoadEvent iSceneLoadEvent)
    {
        Initialize(0, sceneName, iSceneLoadEvent, FirstSceneUpdate);
    }

    /// <summary>
    /// 最初のシーン用に変更
    /// </summary>
    private void FirstSceneUpdate()
    {
        // Phase 0 calls LoadFirst and loads at once with no exit effect, phase 1 waits for the
        // entry effect, and phase 2 finishes; Initialize runs phase 0 inside the entry call.
        switch (mode)
        {
            case 0:
                // シーン読み込みイベント
                iSceneLoadEvent.LoadFirst();
                //シーン設定
                if (string.IsNullOrEmpty(sceneName))
                {
                    SceneManager.LoadScene(sceneBuildIndex);
                }
                else
                {
                    SceneManager.LoadScene(sceneName);
                }
                //次のフェーズへ
                mode++;
                break;
            case 1:
                // 帰り演出が終わったか確認
                if (iSceneLoadEvent.LoadEffectIn())
                {
                    mode++;
                }
                break;
            case 2:
                // シーン読み込み終了イベント
                iSceneLoadEvent.LoadEnd();
                //次のフェーズへ
                mode++;
                // End runs after the increment, so mode ends at 0 rather than 3.
                End();
                break;
            default:
                break;
        }
    }

    public void ChangeScene(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent)
    {
        Initialize(sceneBuildIndex, string.Empty, iSceneLoadEvent, ChangeSceneUpdate);
    }

    public void ChangeScene(string sceneName, ISceneLoadEvent iSceneLoadEvent)
    {
        Initialize(0, sceneName, iSceneLoadEvent, ChangeSceneUpdate);
    }

    /// <summary>
    /// シーン遷移
    /// </summary>
    private void ChangeSceneUpdate()
    {
        // Phases: 0 LoadStart, 1 wait for the exit effect then load, 2 wait for idle, 3 wait for
        // the entry effect, 4 LoadEnd and End. A waiting phase returns without advancing, so it
        // repeats on the next frame.
        switch (mode)
        {
            case 0:
                // シーン読み込み開始イベント
                iSceneLoadEvent.LoadStart();
                //次のフェーズへ
                mode++;
                break;
            case 1:
                // 「戻る演出」が終了するまで待機
                if (iSceneLoadEvent.LoadEffectOut())
                {
                    //シーン設定
                    if (string.IsNullOrEmpty(sceneName))
                    {
                        // The load is requested only after the exit effect reports done, so the
                        // old scene remains during that effect.
                        SceneManager.LoadScene(sceneBuildIndex);
                    }
                    else
                    {
                        SceneManager.LoadScene(sceneName);
                    }
                    //次のフェーズへ
                    mode++;
                }
                break;
            case 2:
                // アイドルモーション
                if (iSceneLoadEvent.LoadEffectIdle())
                {
                    //次のフェーズへ
                    mode++;
                }
                break;
            case 3:
                // 「進む演出」が終了するまで待機
                if (iSceneLoadEvent.LoadEffectIn())
                {
                    //次のフェーズへ
                    mode++;
                }
                break;
            case 4:
                // シーン読み込み終了イベント
                iSceneLoadEvent.LoadEnd();
                //次のフェーズへ
                mode++;
                End();
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Async variant: loading starts in phase 0 and runs behind the exit and idle effects.
    /// </summary>
    public void ChangeSceneAsync(int sceneBuildIndex, ISceneLoadEvent iSceneLoadEvent)
    {
        Initialize(sceneBuildIndex, string.Empty, iSceneLoadEvent, ChangeSceneAsyncUpdate);
    }

    public void ChangeSceneAsync(string sceneName, ISceneLoadEvent iSceneLoadEvent)
    {
        Initialize(0, sceneName, iSceneLoadEvent, ChangeSceneAsyncUpdate);
    }

    /// <summary>
    /// シーン非同期遷移
    /// </summary>
    private void ChangeSceneAsyncUpdate()
    {
        // Phases: 0 start loading and LoadStart, 1 wait for the exit effect, 2 wait for load
        // progress, 3 wait for activation, 4 wait for the entry effect, 5 LoadEnd and End.
        switch (mode)
        {
            case 0:
                // シーン設定
                if (string.IsNullOrEmpty(sceneName))
                {
                    asyncOperation = SceneManager.LoadSceneAsync(sceneBuildIndex);
                }
                else
                {
                    asyncOperation = SceneManager.LoadSceneAsync(sceneName);
                }
                // シーン読み込み完了時の処理を止める
                asyncOperation.allowSceneActivation = false;

                // シーン読み込み開始イベント
                iSceneLoadEvent.LoadStart();
                //次のフェーズへ
                mode++;
                break;
            case 1:
                // 「戻る演出」が終了するまで待機
                if (iSceneLoadEvent.LoadEffectOut())
                {
                    //次のフェーズへ
                    mode++;
                }
                break;
            // Here the return value of LoadEffectIdle is ignored; the idle effect only plays while
            // the load finishes.
            case 2:
                // アイドルモーション
                iSceneLoadEvent.LoadEffectIdle();

                // With allowSceneActivation false, Unity holds progress at 0.9 once loading is
                // done, so this is the load-complete check; enabling activation then lets isDone
                // turn true in a later frame.
                if (asyncOperation.progress >= 0.9f)
                {
                    // シーン読み込み再開
                    asyncOperation.allowSceneActivation = true;
                    //次のフェーズへ
                    mode++;
                }
                break;
            // Keeps the idle effect playing until activation completes.
            case 3:
                // アイドルモーション
                iSceneLoadEvent.LoadEffectIdle();

                // シーンの読み込みが完了しているか
                if (asyncOperation.isDone)
                {
                    //次のフェーズへ
                    mode++;
                }
                break;
            case 4:
                // 「進む演出」が終了するまで待機
                if (iSceneLoadEvent.LoadEffectIn())
                {
                    //次のフェーズへ
                    mode++;
                }
                break;
            case 5:
                // シーン読み込み終了イベント
                iSceneLoadEvent.LoadEnd();
                //次のフェーズへ
                mode++;
                End();
                break;
            default:
                break;
        }
    }
}
