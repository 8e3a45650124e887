/*
 * Drives one side's racket for a badminton-style rally, for either a touch/mouse player or a CPU
 * opponent. RacketUpdate routes each call to PlayerUpdate or CpuUpdate. Either path can raise
 * hitCheck, and then HitAction runs in the same call. HitAction aims the return with
 * PlayerAimCheck or CpuAimThinking, corrects out-of-court targets with ControlFix, sends the path
 * to the trajectory predictor, hands the rally to gameController and charges stamina. Stamina
 * feeds back through StaminaCheck into power, speed, control, move speed and reach. Initialize
 * must run before the updates, because it loads cpuMst and the stats they read; RacketInfomation
 * derives a racket's stats from master data and level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Racket : MonoBehaviour
{
    /// <summary>
    /// Selects the z mapping in PlayerAimCheck's switch. Only 0 and 1 are handled; any other value
    /// leaves aimVec.z at the aim point's current z.
    /// </summary>
    static int swipeType = 1;

    //ラケットの初期座標
    [SerializeField]
    Vector3 defaultRacketPos = new Vector3(0f, 0f, -5f);
    //基本移動速度
    [SerializeField]
    float defaultMoveSpeed = 1f;
    //移動速度
    public float moveSpeed = 1f;

    //ラケットパワー
    [SerializeField]
    float power = 1f;
    //ラケットスピード
    [SerializeField]
    float speed = 1f;
    //ラケットのスタミナ
    [SerializeField]
    float stamina = 1f;
    //ラケットのコントロール
    [SerializeField]
    float control = 1f;

    //ラケットの長さ
    [SerializeField]
    float reach = 3.5f;

    //打つ時のボードの高さ
    [SerializeField]
    float passingPointHigh = 2.5f;
    /// <summary>
    /// HitAction compares the passing point's y to passingPointLow exactly, so the low-net height
    /// PlayerAimCheck sets (passingPointLow - 0.5) is not charged as a low shot.
    /// </summary>
    [SerializeField]
    float passingPointNormal = 2f;
    [SerializeField]
    float passingPointLow = 1.6f;
    //スイングの振り下ろしの座標
    float swingDownPosY = -0.35f;

    //打つときのY座標
    float hitShuttleY = 1f;

    //ラケットパワー
    float defaultPower = 1f;
    //ラケットスピード
    float defaultSpeed = 1f;
    //ラケットのスタミナ
    float defaultStamina = 1f;
    //ラケットのコントロール
    float defaultControl = 1f;

    //プレイヤー1かどうか
    [SerializeField]
    bool isPlayer1 = false;

    //ラケットに付ける必殺技アクション
    [SerializeField]
    RacketSkillAction skillAction = null;

    //何番目のラケットか
    int racketNumber;

    //ゲームコントローラー
    [SerializeField]
    GameController gameController = null;

    //ボール周りの当たり判定の大きさ
    [SerializeField]
    float radius = 1f;

    //ラケットの挙動系まとめ
    [SerializeField]
    Transform racketModelParent = null;
    [SerializeField]
    Transform racketRotation = null;
    [SerializeField]
    Animator motionAnimator = null;

    //ラケットのモデル
    [SerializeField]
    Transform racketModel = null;

    //移動先座標
    Vector3 moveToPos = Vector3.zero;

    //シャトル
    [SerializeField]
    Shuttle shuttle = null;

    //軌道予測
    [SerializeField]
    ShuttleTrajectoryPrediction trajectoryPrediction = null;
    //通過点
    [SerializeField]
    Transform shuttlePassingPoint = null;
    //打つ狙い場所
    [SerializeField]
    Transform aimPoint = null;
    /// <summary>
    /// Reads the aim point that PlayerAimCheck or CpuAimThinking last wrote during a hit.
    /// </summary>
    public Vector3 GetAimPos { get { return aimPoint.position; } }

    //キャンバスカメラ
    [SerializeField]
    Camera canvasCamera = null;
    //カメラ
    [SerializeField]
    Camera mainCamera = null;
    //カメラムーブ
    [SerializeField]
    CameraMove mainCameraMove = null;

    //スワイプ操作用の位置取得
    Vector3 tapDownPos = Vector3.zero;
    /// <summary>
    /// Both tap positions are in canvasCamera world space; a value of Vector3.zero is treated as
    /// "not recorded" and makes PlayerAimCheck keep the previous aim.
    /// </summary>
    Vector3 tapUpPos = Vector3.zero;

    //シャトルに当たるレイヤー
    [SerializeField]
    LayerMask shuttleLayer;

    /// <summary>
    /// Gets its maximum in RacketStatusSet and its current value from StaminaDown and
    /// StaminaRecovery, and is refreshed on every RacketUpdate.
    /// </summary>
    [SerializeField]
    StaminaGauge staminaGauge;

    //ラケットの長さを返して渡す
    public float GetReach { get { return reach; } }

    /// <summary>
    /// Handle to the running HitActionEnd coroutine, kept so that a release in PlayerUpdate or the
    /// CPU's next turn in CpuUpdate can stop it before its 0.3 s delay ends.
    /// </summary>
    IEnumerator hitActionEnd;

    //ラケットを移動させていいか
    bool moveChase = false;

    //ラケットをタップして振りあげかどうか
    public bool hitCheck = false;

    //ラケットを移動させて良い時
    bool tapMoveCheck = false;

    //指をタップしているか
    bool tapNow = false;

    //スワイプ時間
    float swipeTime = 0f;

    //当たったかどうか
    bool hitMoveCheck = false;

    //ラケットエリアの影
    [SerializeField]
    SpriteRenderer shadow = null;

    //ラケットIDに付けるレアリティのエフェクト
    [SerializeField]
    GameObject[] rarityEffects = null;

    //デバッグのみすプレファブ変更確認
    [Header("Cpu")]
    public bool isCpu = false;
    /// <summary>
    /// Picks the CpuMst row through MstData.CpuMstNumberFromId; cpuMst is filled from it in
    /// Initialize and again in RacketStatusSet.
    /// </summary>
    public int cpuId = 1;
    CpuMst cpuMst;
    [SerializeField]
    CpuThinking cpuThinking = null;

    /// <summary>
    /// Set by MoveCheck from the predicted landing point; while true, CpuUpdate never starts a
    /// swing. ServeSet clears it.
    /// </summary>
    bool outCheck = false;
    /// <summary>
    /// Rolled randomly in MoveCheck; while true, HitAction returns at once, so the racket misses.
    /// ServeSet clears it.
    /// </summary>
    bool speedFastMiss = false;

    /// <summary>
    /// Overwritten in RacketStatusSet with the skill of the selected racket's master row.
    /// </summary>
    [SerializeField]
    int skillId = 1;
    //必殺技によって減るスタミナの割合
    public float skillStaminaDownPercent;

    //必殺技使用してからの移動取得
    [System.NonSerialized]
    public float skillAddPower;
    /// <summary>
    /// StaminaCheck adds these to the stamina-scaled stats. skillAddStamina goes into both sides of
    /// the stamina ratio, which softens the loss: stamina 25 of 50 with 50 added gives 75/100 =
    /// 0.75 instead of 0.5.
    /// </summary>
    [System.NonSerialized]
    public float skillAddSpeed;
    [System.NonSerialized]
    public float skillAddStamina;
    [System.NonSerialized]
    public float skillAddControl;
    //下向きに打った時のネットチェック変化値
    [System.NonSerialized]
    public float skillNetCheckDown;
    //必殺技使用時、どのくらいスタミナが保持されるか
    [System.NonSerialized]
    public float skillMinStamina;
    //必殺技使用時スタミナ回復
    [System.NonSerialized]
    public float skillStaminaRecovery;
    //必殺技使用時に敵のスタミナ消費増加
    [System.NonSerialized]
    public float skillEnemyStaminaDown;
    //必殺技開始ターン
    [System.NonSerialized]
    public float skillStartTurn;
    //必殺技終了ターン
    [System.NonSerialized]
    public float skillEndTurn;
    //ラケットの模様が変わっていたり、エフェクトが出ているか
    bool skillOn;

    /// <summary>
    /// The debug UI below is read by DebugInitialize, CpuModeChange and CpuChange.
    /// </summary>
    [Header("デバッグ用")]
    //cpuOnOffのトグル
    [SerializeField]
    private UnityEngine.UI.Toggle cpuModeChangeToggle;
    //対戦cpu
    [SerializeField]
    private UnityEngine.UI.Dropdown cpuDropdown;

    //dropdownで何番を1p、2pにしているか
    private int posSetNumber;


    //情報の初期化
    //cpu用の情報を入れるのに必要
    public void Initialize()
    {
        // This runs for human rackets too, so defaultMoveSpeed always comes from the CPU master
        // row chosen by cpuId.
        cpuMst = MstData.CpuMsts[MstData.CpuMstNumberFromId(cpuId)];
        defaultMoveSpeed = cpuMst.moveSpeed;

        RacketStatusSet();

        staminaGauge.StaminaGaugeUpdate();

        // Swing radius used by CpuRotationCheck: the pivot's local height times the parent's
        // scale. For example, a local y of -1 and a scale of 0.8 give 0.8.
        radius = Mathf.Abs(racketRotation.localPosition.y * racketModelParent.localScale.y);

        if (GameController.IsDebug)
        {
            DebugInitialize();
        }

        // The gauge is hidden in tutorial and bonus modes, where MoveCheck also returns before
        // charging any stamina.
        if(GameController.BattleTypeSet==GameController.BattleType.Tutorial|| GameController.BattleTypeSet == GameController.BattleType.BonusMode)
        {
            staminaGauge.gameObject.SetActive(false);
        }

        // At start the model and shadow show only for a CPU; a human racket shows them on its
        // first tap in PlayerUpdate.
        ModelActiveChange(isCpu);
    }

    //ラケットの挙動
    public void RacketUpdate(Vector3 mousePos, bool tapNow)
    {
        if (isCpu)
        {
            CpuUpdate();
        }
        else
        {
            PlayerUpdate(mousePos, tapNow);
        }

        // The flag is cleared before HitAction runs, so each raised hit is tried once; if
        // HitAction rejects it, the flag is not kept for the next call.
        if (hitCheck)
        {
            hitCheck = false;
            HitAction();
        }

        staminaGauge.StaminaGaugeUpdate();

        // Keeps the shadow on the floor (y 0.02) directly under the racket.
        shadow.transform.position = new Vector3(this.transform.position.x, 0.02f, this.transform.position.z);
    }

    //プレイヤー操作
    public void PlayerUpdate(Vector3 mousePos, bool tapNowCheck)
    {
        PlayerTapCheck(mousePos);

        Vector3 setCanvasPos = Vector3.zero;

        // In ScreenToWorldPoint, a screen point's z is its depth in front of the camera; player 1
        // adds 1 to the incoming z and the other side subtracts 1.
        Vector3 screenPos = mousePos;
        float z = 1f;
        if (!isPlayer1)
        {
            z = -1;
        }
        screenPos.z += z;
        // When the caller reports no press, the follow state ends and any pending HitActionEnd is
        // stopped; for a human that coroutine would only clear tapNow again.
        if (!tapNowCheck)
        {
            tapNow = false;

            if (this.hitActionEnd != null)
            {
                StopCoroutine(hitActionEnd);
            }
        }

        // While pressed, the racket sits on the pointer's world point at that depth; the model is
        // shown again if RacketTapMove had hidden it.
        if (tapNow)
        {
            if (!racketModelParent.gameObject.activeSelf)
            {
                ModelActiveChange(true);
            }

            setCanvasPos = mainCamera.ScreenToWorldPoint(screenPos);
            this.transform.position = setCanvasPos;
        }
        //どちらも押してない時は戻るだけ
        else
        {
            RacketTapMove();
        }
    }

    //プレイヤー操作当たり判定
    void PlayerTapCheck(Vector3 mousePos)
    {
        // Input is read only on this side's turn (gameController.hitIsPlayer1 matches).
        if (gameController.hitIsPlayer1 != isPlayer1) { return; }

        // While a swipe is active, swipeTime accumulates and every frame raycasts through the
        // pointer against shuttleLayer; one hit during the swipe latches hitMoveCheck until the
        // swipe ends.
        if (tapMoveCheck)
        {
            swipeTime += Time.deltaTime;
            Ray r = mainCamera.ScreenPointToRay(mousePos);
            RaycastHit hit = new RaycastHit();
            if (Physics.Raycast(r, out hit, Mathf.Infinity, shuttleLayer))
            {
                hitMoveCheck = true;
            }
        }
        // A swipe ends on release or after 0.2 s. When the shuttle was touched, swipeTime is
        // deliberately not reset, because PlayerAimCheck divides by it; a miss resets it.
        if (Input.GetMouseButtonUp(0) || swipeTime >= 0.2f)                  
        {
            tapMoveCheck = false;
            //シャトルに当たったか
            if (hitMoveCheck)
            {
                hitMoveCheck = false;
                //ラケットアクション再生
                Vector3 upPos = canvasCamera.ScreenToWorldPoint(mousePos);
                tapUpPos = upPos;
                // Raising hitCheck here lets RacketUpdate run HitAction within the same call.
                hitCheck = true;

                SoundManager.PlaySe(SoundName.Se.SE_Shake);
            }
            else
            {
                swipeTime = 0f;
            }
        }

        // The UI test comes after the release handling, so it only keeps a touch that begins over
        // UI from starting a new swipe.
        if (Input.touchCount>0)
        {       
            EventSystem pointer = EventSystem.current;
            Touch tap = Input.GetTouch(0);
         
            //現在の指がUIに乗っている場合は、処理をスキップする
            if (pointer.IsPointerOverGameObject(tap.fingerId)){return;            }
        }

        // A new swipe starts only when gameController.reachCheck allows it; the press point is
        // stored in canvas space for PlayerAimCheck.
        if (Input.GetMouseButtonDown(0) && gameController.reachCheck)
        {
            swipeTime = 0f;
            Vector3 downPos = canvasCamera.ScreenToWorldPoint(mousePos);
            tapDownPos = downPos;

            //ラケットを動かせる状態にする
            tapMoveCheck = true;

            //ただタップした時だと移動速度が全てラケットの位置で振る速度で反映されちゃう
            //それを避けるためにラケットが動いてるかをチェックする
            tapNow = true;
        }
    }

    //プレイヤー操作時のラケット操作外時の動き
    void RacketTapMove()
    {
        // The racket is pinned to one unit in front of the camera in z and then moved 2.5% of the
        // way toward a point 1.5 below the camera, so each call eases it further back.
        Vector3 defaultPos = transform.position;
        Vector3 cameraPos = mainCamera.transform.position;
        defaultPos.z = cameraPos.z + 1;
        cameraPos.y -= 1.5f;
        transform.position = Vector3.Lerp(defaultPos, cameraPos, 0.025f);

        //反応してないときはモデルを消しておく
        if (racketModelParent.gameObject.activeSelf)
        {
            // Once the racket has sunk to y 0.5 or below, the model and shadow are hidden until
            // the next tap.
            if (transform.position.y <= 0.5f)
            {
                ModelActiveChange(false);
            }
        }
    }

    //cpu操作
    void CpuUpdate()
    {
        //cpuRotation
        CpuRotationCheck();

        //動きたいとき
        if (moveChase)
        {
            // On its own turn, the CPU moves to the height it picked in MoveCheck plus the pivot's
            // local y, clamped to 0.8–2.5. For example, 1.4 + 0.5 = 1.9. Otherwise it holds at 1.
            if (gameController.hitIsPlayer1 == isPlayer1)
            {
                moveToPos.y = hitShuttleY + racketRotation.transform.localPosition.y;
                moveToPos.y = Mathf.Clamp(moveToPos.y, 0.8f, 2.5f);
            }
            else 
            {
                moveToPos.y = 1f;
            }
            // MoveTowards moves at most moveSpeed units per second toward moveToPos, so stamina
            // loss in StaminaCheck slows the chase.
            Vector3 nowPos = Vector3.MoveTowards(transform.position, moveToPos, Time.deltaTime*moveSpeed);
            transform.position = nowPos;
        }

        //ラケットがシャトルに触れるか（座標）
        bool reachCheck = ReachCheck();

        // When MoveCheck judged the return to be out, the CPU does not swing and lets it drop.
        if (!outCheck)
        {
            //打つか確認
            if (gameController.hitCheck)
            {
                if (gameController.hitIsPlayer1 == isPlayer1)
                {
                    // Stops a pending HitActionEnd, whose MoveCheck toward the home position would
                    // otherwise replace the current move target.
                    if (hitActionEnd != null) { StopCoroutine(hitActionEnd); }

                    //ラケットに触れたら
                    if (hitCheck) { return; }
                    //ラケットに触れるなら
                    if (reachCheck) 
                    {
                        //ラケットを動かす
                        CpuRallyHitCheck();
                    }
                    else if(gameController.serverIsPlayer1 == isPlayer1 && !gameController.serveHit)
                    {
                        //サーブだけ指定時間前になったら打つ
                        hitCheck = true;
                        // A serve the CPU cannot reach is still swung, with HitNumber 1 selecting
                        // the serve animation state.
                        motionAnimator.SetInteger("HitNumber", 1);
                    }
                }
            }
        }
    }

    //cpuモードラリー時のラケット可動域チェック
    void CpuRallyHitCheck()
    {
        // In tutorial and bonus modes, rally hits wait while gameController.serveHit is true.
        if (GameController.BattleTypeSet == GameController.BattleType.Tutorial|| GameController.BattleTypeSet == GameController.BattleType.BonusMode)
        {
            //ゲームスタート直後は段階的に動かす
            if (gameController.serveHit) { return; }
        }

        if (!hitCheck)
        {
            // The CPU swings once the shuttle has fallen to the height chosen in MoveCheck or
            // below.
            if(shuttle.transform.position.y <= hitShuttleY)
            {
                hitCheck = true;
            }
        }
    }

    //打つ時のラケットのスイング実装
    void CpuRotationCheck()
    {
        //ラケット傾ける
        float setAngle = Mathf.Clamp(this.transform.position.x * 20f, -35f, 35f);
        if (isPlayer1) { setAngle *= -1f; }

        racketRotation.transform.localEulerAngles = new Vector3(0f, 0f, setAngle);
        // The integer division 180 / 90 is 2, so left is π/2 (90 degrees). The two terms reduce to
        // x = (1 - cos a)·radius and y = sin a·radius, which keeps the model on a circle around
        // the pivot. For example, a 30 degree tilt with radius 1 places it at (0.5, 0.134, 0);
        // note the swapped x and y names.
        float left = Mathf.PI / (180 / 90);
        float middle = Mathf.Deg2Rad * (90f + setAngle);
        float x = (Mathf.Sin(left) - Mathf.Sin(middle)) * radius;
        float y = (Mathf.Cos(left) - Mathf.Cos(middle)) * radius;
        racketModelParent.transform.localPosition = new Vector3(y, x, 0);
    }

    //ラケット打つ時
    public void HitAction()
    {
        // A hit is accepted only in a hit phase, on this side's turn, before the rally has ended,
        // and when MoveCheck did not roll a forced miss.
        if (!gameController.hitCheck || gameController.hitIsPlayer1 != isPlayer1 || gameController.rallyEnd||speedFastMiss)
        {
            return;
        }
        moveChase = false;

        // The shuttle speed comes from power as it stands after stamina scaling and any skill
        // bonus.
        shuttle.MoveSpeedSet(power);

        gameController.AreaCheck();

        // The aim and passing points must be chosen before gameController.HitAction hands the
        // rally over.
        TrajectoryCheck();

        //当たったほうにhitIsPlayerを変更
        gameController.hitIsPlayer1 = isPlayer1;
        gameController.HitAction(isPlayer1);

        // A hit costs 1 stamina, or 2 when the passing point sits exactly at passingPointLow.
        float downValue = 1f;
        //ボールが低いほど疲れやすい
        if (shuttlePassingPoint.position.y == passingPointLow)
        {
            downValue = 2f;
        }
        StaminaDown(downValue);

        // For player 1 the camera returns to a fixed (0, 0, -7); otherwise it frames the predicted
        // end of the shot, 2 units back in z.
        if (isPlayer1)
        {
            gameController.CameraMove(new Vector3(0, 0, -7), true);
        }
        else
        {
            Vector3 movePos = trajectoryPrediction.GetMoveLastPos();
            movePos.z += -2f;
            gameController.CameraMove(movePos, false);
        }

        hitActionEnd = HitActionEnd();
        StartCoroutine(hitActionEnd);

        // StaminaDown only updates the gauge, so the stats are recomputed here after the charge.
        StaminaCheck();
    }

    //指定時間後にラケットが動けるようになる
    IEnumerator HitActionEnd()
    {
        // After 0.3 s a human racket is released. A CPU is sent home to defaultRacketPos without a
        // stamina charge, though MoveCheck still rerolls its out and miss decisions.
        yield return new WaitForSeconds(0.3f);
        if (!isCpu)
        {
            tapNow = false;
        }
        else
        {
            MoveCheck(defaultRacketPos, false);
        }
    }

    //打ち返した先の軌道確認
    void TrajectoryCheck()
    {
        if (isCpu)
        {
            CpuAimThinking();
        }
        else
        {
            PlayerAimCheck();
        }

        // The launch angle is measured in the y–z plane from the shuttle to the passing point. For
        // example, a rise of 1 over 4 in z gives atan2(1, 4) ≈ 14 degrees.
        Vector3 firstTra = shuttle.transform.position;
        Vector3 secondTra = shuttlePassingPoint.position;

        float del_z = secondTra.z - firstTra.z;
        float del_y = secondTra.y - firstTra.y;

        float angle = Mathf.Atan2(del_y, del_z) * Mathf.Rad2Deg;

        float range = 10f;

        trajectoryPrediction.TrajectoryCheck(range, firstTra, secondTra, aimPoint.position, angle, isPlayer1, 0, 0);
    }

    //プレイヤー打つ場所確認
    void PlayerAimCheck()
    {
        // Without both tap positions, the previous aim and passing point are reused unchanged.
        if (tapDownPos == Vector3.zero || tapUpPos == Vector3.zero) { return; }
        Vector3 aimVec = aimPoint.position;
        Vector3 passPoint = shuttlePassingPoint.position;

        float tapCross = 0;
        float tapVertical = 0;

        //クロスのスワイプの長さ最低ライン
        float swipeLowLength = 0.5f;


        //縦スワイプの長さ
        float verticalLength = Mathf.Abs(tapDownPos.y - tapUpPos.y);
        //一秒間に何m横移動してるか
        float controlSpeed = 20f;

        // The time is capped at the same 0.2 s that ends a swipe. Speeds are normalised against 20
        // units/s: a 2-unit horizontal swipe over 0.2 s gives 10 → 0.5. The vertical speed first
        // subtracts the 0.5 dead zone, so 1.5 over 0.2 s gives 5 → 0.25. A zero time leaves both
        // values at 0.
        if (swipeTime != 0)
        {
            if (swipeTime > 0.2f)
            {
                swipeTime = 0.2f;
            }

            tapCross = Mathf.Clamp(Mathf.Abs(tapDownPos.x - tapUpPos.x) / swipeTime, 0, controlSpeed);
            tapCross /= controlSpeed;

            tapVertical = Mathf.Clamp((verticalLength - swipeLowLength) / swipeTime, 0, controlSpeed);
            tapVertical /= controlSpeed;
        }

        //x軸の座標計算
        //右方向にタップしたとき、シャトルポジション+3.5f*sweipTime
        //左方向にタップしたとき、シャトルポジション-3.5f*sweipTime
        
        if (tapDownPos.x < tapUpPos.x)
        {
            aimVec.x = shuttle.transform.position.x + 3.5f * tapCross;
        }
        else if (tapDownPos.x > tapUpPos.x)
        {
            aimVec.x = shuttle.transform.position.x - 3.5f * tapCross;
        }
        else
        {
            aimVec.x = shuttle.transform.position.x;
        }

        //タップの違いによる動き
        switch (swipeType)
        {
            //大きくスワイプしたタイプ
            case 0:
                // Aim depth is 3.7 ± 3 × tapVertical depending on the vertical direction, and 4.5
                // for a flat swipe.
                if (tapDownPos.y < tapUpPos.y)
                {
                    aimVec.z = 3.7f + 3f * tapVertical;
                }
                else if (tapDownPos.y > tapUpPos.y)
                {
                    aimVec.z = 3.7f - 3f * tapVertical;
                }
                else
                {
                    aimVec.z = 4.5f;
                }
                break;
            //直感的操作
            case 1:
                //短く操作した場合はボール落下地点に打つように自動補正する
                if (verticalLength < swipeLowLength)
                {
                    aimVec.z = 4.5f;

                    //ショットサーブなら、サーブ打つ地点から決める
                    if (!gameController.serveHit)
                    {
                        aimVec.x = gameController.GetFallAreaCenter.x;
                    }
                }
                //swipe距離によって誤差が出る設定
                else
                {
                    float minRange = 1f;
                    float maxRange = 6f; 
                    // Smoothstep t·t·(3-2t) eases tapVertical into 0..1, so depth runs from 1 to 7
                    // regardless of swipe direction. For example, t 0.25 gives 0.15625 → z ≈ 1.94.
                    aimVec.z = minRange + maxRange * (tapVertical * tapVertical * (3 - 2 * tapVertical));
                }
                break;
        }

        //指定目標地点が高いとき
        float highBallRange = shuttle.transform.position.y - 1.55f;
        if (highBallRange >= 0)
        {
            highBallRange *= 1.5f;
            aimVec.z -= highBallRange;
        }

        //ひっくり返った時用
        if (aimVec.z < 1f) { aimVec.z = 1f; }
        if (!isPlayer1) { aimVec.z = -aimVec.z; }

        //正面にあるときはアウトにならないように自動補正する
        aimVec = ControlFix(aimVec);

        //パッシングポイント変更
        float swipeYLength = tapUpPos.y - tapDownPos.y;


        // Below this shuttle height a return is treated as low: 0.3 + (100/control - 1), held
        // between 0.3 and 1.5 - skillNetCheckDown (never under 1). Control 80 gives 0.55; control
        // 40 gives 1.8 → 1.5; control 0 divides to infinity and also ends at the upper bound.
        float minOut = 1.5f - skillNetCheckDown;
        if (minOut < 1f) { minOut = 1f; }
        float netCheckDown = Mathf.Clamp(0.3f + (100f / control - 1f), 0.3f, minOut);

        // A low shuttle within 3 of the net passes even lower, 0.5 under passingPointLow; farther
        // back the swipe picks the height.
        if (shuttle.transform.position.y <= netCheckDown)
        {
            if (Mathf.Abs(shuttle.transform.position.z) < 3f)
            {
                passPoint.y = passingPointLow - 0.5f;
            }
            else
            {
                //低い返球でないならいつも通り
                if (Mathf.Abs(shuttle.transform.position.z) < 2)
                {
                    passPoint.y = passingPointLow;
                }
                else if (swipeYLength > 0.5f)
                {
                    passPoint.y = passingPointHigh;
                }
                else if (swipeYLength < -0.5f)
                {
                    passPoint.y = passingPointLow;
                }
                else
                {
                    passPoint.y = passingPointNormal;
                }
            }
        }
        else if (Mathf.Abs(shuttle.transform.position.z) < 2)
        {
            passPoint.y = passingPointLow;
        }
        else if (swipeYLength > 0.5f)
        {
            passPoint.y = passingPointHigh;
        }
        else if (swipeYLength < -0.5f)
        {
            passPoint.y = passingPointLow;
        }
        else
        {
            passPoint.y = passingPointNormal;
        }

        shuttlePassingPoint.position = passPoint;
        aimPoint.position = aimVec;
    }

    //cpuの狙う場所確認
    void CpuAimThinking()
    {
        //プレイヤーが確認できない必殺技ができたら教えてあげる確認条件
        bool smashCheck = false;
        // Only a smash after the serve can set this. Random.Range(0, 100) yields 0–99, so
        // notMissPercent 70 gives a 29% chance.
        if (shuttle.SmashHit && gameController.serveHit)
        {
            smashCheck = Random.Range(0, 100) > cpuMst.notMissPercent ? true : false;
        }
        else
        {
            smashCheck = false;
        }

        //目標地点と通過点決める
        Vector3 setTargetPos = Vector3.zero;
        Vector3 passingPos = shuttlePassingPoint.position;
        // cpuThinking produces both the target and the passing point from the CPU's level, side,
        // serve state and the three passing heights.
        cpuThinking.GetAimPos(shuttle, cpuMst.level, gameController.serveHit, isPlayer1, passingPointLow, passingPointNormal, passingPointHigh, smashCheck, out setTargetPos, out passingPos);
        //シャトルがあるかプレイヤーがわからない必殺技ならコントロール分スライドしない
        if (!smashCheck) { setTargetPos = ControlFix(setTargetPos); }

        shuttlePassingPoint.position = passingPos;
        aimPoint.position = setTargetPos;
    }

    //移動した時の補正
    Vector3 ControlFix(Vector3 aimVec)
    {
        // Only targets gameController reports as out are moved; in-court aims are returned
        // unchanged.
        Vector3 resultTarPos = aimVec;
        bool outCheck = gameController.OutCheck(resultTarPos);
        if (!outCheck) { return resultTarPos; }

        // Each axis is nudged back by up to 2 × control/100 in x and 1.3 × control/100 in z
        // (control 50 gives 1 and 0.65), one Clamp per direction, each held inside the bound
        // gameController returns for that coordinate.
        float controlPer = control / 100f;
        resultTarPos.x += Mathf.Clamp(-2f * controlPer, gameController.HorizontalPlusFix(resultTarPos.x), 0);
        resultTarPos.x += Mathf.Clamp(2f * controlPer, 0, gameController.HorizontalMinusFix(resultTarPos.x));

        resultTarPos.z += Mathf.Clamp(-1.3f * controlPer, gameController.VerticalPlusFix(resultTarPos.z), 0);
        resultTarPos.z += Mathf.Clamp(1.3f * controlPer, 0, gameController.VerticalMinusFix(resultTarPos.z));

        return resultTarPos;
    }

    //ラリーが終わった時
    public void RallyEndAction()
    {
        // After a rally only a CPU racket stays visible; a human racket reappears on its next tap.
        ModelActiveChange(isCpu);
    }

    //サーブだめな時用containerの移動と初期化
    public void ServeSet()
    {
        // Once active, SkillOn is reapplied on every serve; activation begins on the turn equal to
        // skillStartTurn.
        if (skillOn || gameController.nowTurn == skillStartTurn)
        {
            //モデルの模様が変わる、エフェクト出る
            skillAction.SkillOn();
            skillOn = true;
        }

        // skillEndTurn counts turns after skillStartTurn, and 0 means no end. With a start of 3
        // and a length of 4, the skill turns off at turn 7, and zeroing skillEndTurn keeps it from
        // ending twice.
        if (skillEndTurn != 0f && skillOn && gameController.nowTurn - skillStartTurn >= skillEndTurn)
        {
            //スキルエンド
            skillEndTurn = 0f;
            skillAction.SkillOff();
            skillOn = false;
        }

        // Clears all per-rally input and hit state so nothing carries over into the next serve.
        tapMoveCheck = false;
        hitMoveCheck = false;
        hitCheck = false;
        swipeTime = 0f;
        speedFastMiss = false;

        tapNow = false;
        moveChase = false;

        if (isCpu)
        {
            if (isPlayer1 == gameController.hitIsPlayer1)
            {
                // On its own turn, the CPU is placed at the shuttle's x and z at height 1, one
                // unit further toward its own end.
                Vector3 moveVec = shuttle.transform.position;
                moveVec.y = 1f;
                if (isPlayer1)
                {
                    moveVec.z += -1f;
                }
                else
                {
                    moveVec.z += 1f;
                }
                this.transform.position = moveVec;
            }
            else
            {
                // When receiving, the shuttle position is mirrored through the court centre. For
                // example, a shuttle at x 1, z -3 puts a non-player-1 CPU at (-1, 1, 4).
                Vector3 moveVec = shuttle.transform.position;
                moveVec.x *= -1f;
                moveVec.z *= -1f;
                moveVec.y = 1f;
                if (isPlayer1)
                {
                    moveVec.z += -1f;
                }
                else
                {
                    moveVec.z += 1f;
                }
                this.transform.position = moveVec;
            }
        }

        outCheck = false;

        //少しずつ回復
        StaminaRecovery(defaultStamina / 20f + skillStaminaRecovery * defaultStamina);
        //寝返り前後は直線的に見えるように設定
        if (!isCpu || gameController.serverIsPlayer1 != isPlayer1)
        {
            motionAnimator.enabled = false;
            motionAnimator.transform.localEulerAngles = Vector3.zero;
        }
        //カーブを描く様に見える様に設定
        else
        {
            TakeBackMotion();
        }

        shadow.transform.position = new Vector3(this.transform.position.x, 0.02f, this.transform.position.z);
    }

    //ラケットのステータスを設定
    public void RacketStatusSet()
    {
        int skillLevel = 10;
        int racketId = 1;
        if (!isCpu)
        {
            //レベルを入手
            int level = 1;
            //今どのラケットか
            racketNumber = SaveData.SelectRacketNumber;
            //IDの取得
            racketId = MstData.RacketIdFromMstNumber(racketNumber);
            // Unsaved or zero levels fall back to level 1 for both the racket and its skill.
            level = SaveData.GetRacketLevel(racketId);
            if(level <= 0) { level = 1; }

            skillLevel = SaveData.GetRacketSkillLevel(racketId);
            if(skillLevel <= 0) { skillLevel = 1; }
        
            //ラケットステータスをIDからと取得
            RacketInfomation.GetIdRacketStatus(racketId, level, out defaultPower, out defaultSpeed, out defaultStamina, out defaultControl);
        }
        else
        {
            cpuMst = MstData.CpuMsts[MstData.CpuMstNumberFromId(cpuId)];
            //IDとナンバーの取得
            racketId = cpuMst.racketId;
            racketNumber = MstData.RacketMstNumberFromId(racketId);
            //ラケットステータスをCPUからと直接取得
            defaultPower = cpuMst.power;
            defaultSpeed = cpuMst.speed;
            //スタミナだけ初期100だけどこれで変更か50だから50+(statusSum/2)にするか
            //cpuうまくなってから遊ばせたほうがいい
            defaultStamina = 50f + cpuMst.stamina / 2f;
            defaultControl = cpuMst.control;

            skillLevel = cpuMst.skillLevel;
        }

        ModelInfomation.Instance.RacketTextureSet(racketModel, racketId);

        // Each status set starts from full stamina and rescales the stats immediately.
        stamina = defaultStamina;
        StaminaCheck();

        staminaGauge.MaxStaminaSet(defaultStamina);

        RacketMst racketMst = MstData.RacketMsts[racketNumber];
        this.skillId = racketMst.skillId;
        //必殺技アクション設定
        skillAction.SkillSet(this, this.skillId, skillLevel);

        //マスタの持ってるレアリティに応じた虹色のエフェクトを比較してアクティブ
        if (rarityEffects == null) { return; }
        for (int i = 0; i < rarityEffects.Length; i++)
        {
            if (rarityEffects[i] == null) { continue; }

            rarityEffects[i].gameObject.SetActive(i == racketMst.rarity);
        }
    }

    //ラケットのモデルと影のアクティブ切り替え
    void ModelActiveChange(bool active)
    {
        racketModelParent.gameObject.SetActive(active);
        shadow.gameObject.SetActive(active);
    }

    //スタミナ変動時に能力チェックのメソッド
    void StaminaCheck()
    {
        //スタミナは一旦状態100としておいて割合計算する
        float staminaRate = Mathf.Clamp((stamina + skillAddStamina) / (defaultStamina + skillAddStamina), 0f, 1f);

        //ステータス変更
        power = defaultPower * staminaRate + skillAddPower;
        speed = defaultSpeed * staminaRate + skillAddSpeed;
        control = defaultControl * staminaRate + skillAddControl;
        moveSpeed = defaultMoveSpeed * staminaRate;
        // Move speed never falls under half its default, and otherwise not under 1. A default of 3
        // at rate 0.4 gives 1.2 → 1.5; a default of 1.5 at rate 0.6 gives 0.9 → 1.
        if (moveSpeed < defaultMoveSpeed / 2f)
        {
            moveSpeed = defaultMoveSpeed / 2f;
        }
        else if(moveSpeed < 1f)
        {
            moveSpeed = 1f;
        }

        float defaultReach = 2f;
        if (isCpu) { defaultReach = 1f; }

        // Reach is a base of 2 for humans (1 for a CPU) plus 0.015 per speed point; speed 60 gives
        // a human 2.9.
        reach = defaultReach + (1.5f * (0.01f * speed));
    }

    //スタミナ消費
    public void StaminaDown(float downValue)
    {
        // The skill discount scales the cost down: 2 with a 0.25 discount costs 1.5.
        downValue *= (1f - skillStaminaDownPercent);

        stamina -= downValue;
        float minStamina = defaultStamina * skillMinStamina;


        // With a skill minimum, stamina stops at that fraction of the maximum; otherwise it stops
        // at 0. The stats are not recomputed here.
        if (skillMinStamina > 0f)
        {
            if (stamina < minStamina)
            {
                stamina = minStamina;
            }     
        }
        else if (stamina < 0)
        {
            stamina = 0;
        }

        staminaGauge.NowStaminaSet(stamina);
    }

    //スタミナ回復
    public void StaminaRecovery(float recoveryValue)
    {
        stamina += recoveryValue;
        // Recovery never exceeds the maximum set in RacketStatusSet.
        if (stamina > defaultStamina)
        {
            stamina = defaultStamina;
        }

        StaminaCheck();

        staminaGauge.NowStaminaSet(stamina);
    }

    //ラケットの届く距離
    public bool ReachCheck()
    {
        // A human's reach is measured from the camera rig pushed 2 forward in z; a CPU's is
        // measured from its own position. The height is fixed at 1.1, and the test is strict: a
        // distance equal to reach fails.
        Vector3 racketPos = mainCameraMove.transform.position;
        //ネットの前にしておくため
        if (!isCpu) { racketPos.z += 2f; }
        //プレイヤーの座標代わる場合はカメラムーブの座標代わりにこっち入れて
        //ラリー時には位置の後に動いてる判定に入るからこっちのほうがいいかも
        else { racketPos = this.transform.position; }
        racketPos.y = 1.1f;
        if (Vector3.Distance(shuttle.transform.position, racketPos) < reach)
        {
            return true;
        }

        return false;
    }

    //移動してみてアウトになりそうか
    //ラリー終了後に発生しないからcpu用の判定でもいいかもしれない
    //tapCheckで離したらワンテンポ置いてるから大丈夫だと思うよ
    public void MoveCheck(Vector3 toMovePos, bool staminaDown = true)
    {
        //チュートリアルないでのみスタミナが減らないようになっている
        if (GameController.BattleTypeSet == GameController.BattleType.Tutorial|| GameController.BattleTypeSet == GameController.BattleType.BonusMode)
        {
            return;
        }

        //スタミナ消費
        //シャトルを打った後に動く分にはスタミナ消費、打つ前に動く分にはスタミナは減らない
        if (staminaDown)
        {
            // The cost is 1 per 5 units of floor distance, with y ignored; a move of 10 units
            // costs 2.
            Vector3 toPos = toMovePos;
            Vector3 fromPos = mainCameraMove.transform.position;
            //cpuのスタミナは地点から変換
            if (isCpu) { fromPos = this.transform.position; }
            //Y座標は計算から省く
            toPos.y = 0;
            fromPos.y = 0;
            float distance = Vector3.Distance(toPos, fromPos);
            //該当距離から初期位置を基準に、スタミナが1まで減らせるらしい、実際の移動距離によってスタミナゲージが減る
            float downValue = distance / 5f;

            //専用メソッドつかって計算させる
            StaminaDown(downValue);
        }

        //cpuの時だけ相手移動位置予測で見るので戻る
        if (!isCpu) { return; }

        //次返ってくる位置を予想して鉛直、水平のラインを越えてるなら与えてアウトになる位置を返す
        Vector3 arrivalPos = trajectoryPrediction.GetMoveLastPos();
        // Distance of the predicted landing from the nearest line, used to decide whether the
        // level may misjudge the call.
        float nearOutDif = gameController.GetNearOutDifference(arrivalPos);
        //ネットチェックは高さ変更と強さ弄れば良いから省略

        //返ってくるラインを鉛直、水平線でチェックしてアウトならtrue
        if (gameController.OutCheck(arrivalPos))
        {
            //複数回数ダメだよ
            outCheck = true;
        }
        else
        {
            outCheck = false;
        }

        //鬱陶しいからレベル低かったらアウトの地点を変える
        int rand = Random.Range(0, 100);
        // Near the line the CPU may flip its in/out judgement: level 1 within 0.3 on rand ≤ 50 (51
        // of 100), levels 2–3 within 0.2 and levels 4–5 within 0.1 on rand ≤ 10 (11 of 100). Other
        // levels never flip.
        switch (cpuMst.level)
        {
            case 1:
                //触れないけど触れる位置に返すことをアウト軸に返す
                if (nearOutDif <= 0.3f && rand <= 50)
                {
                    outCheck = !outCheck;
                }
                break;
            case 2:
                if (nearOutDif <= 0.2f && rand <= 10)
                {
                    outCheck = !outCheck;
                }
                break;
            case 3:
                if (nearOutDif <= 0.2f && rand <= 10)
                {
                    outCheck = !outCheck;
                }
                break;
            case 4:
                if (nearOutDif <= 0.1f && rand <= 10)
                {
                    outCheck = !outCheck;
                }
                break;
            case 5:
                if (nearOutDif <= 0.1f && rand <= 10)
                {
                    outCheck = !outCheck;
                }
                break;
            default:
                break;
        }

        moveChase = true;
        moveToPos = toMovePos;
        float range = reach;
        // The strike height is random between 1 and reach. When the chosen passing point is at
        // least 2 it rises by 1, and by 1.5 from 2.6, capped at reach. For example, reach 2.9, a
        // roll of 1.5 and a passing height of 2.7 give 3.0 → 2.9.
        hitShuttleY = Random.Range(1f, range);
        //ネット前の場合はノータイムで打てるようにする
        float passingPointY = 0;
        if (isPlayer1)
        {
            passingPointY = gameController.ShuttlePassingPoints[1].position.y;
        }
        else
        {
            passingPointY = gameController.ShuttlePassingPoints[0].position.y;
        }
        if (passingPointY >= 2)
        {
            hitShuttleY += 1f;
            if (passingPointY >= 2.6f)
            {
                hitShuttleY += 0.5f;
            }

            if (hitShuttleY > range)
            {
                hitShuttleY = range;
            }
        }


        // Only charged moves, the ones after a hit, reset the animation to the take-back pose.
        if (staminaDown)
        {
            //アニメーションをタメ画に戻す
            TakeBackMotion();
        }

        //中間からミスの要素
        //速度上昇中ミスだと遅く落ちていくとかになるみたい
        speedFastMiss = false;
        // The forced-miss chance is (12 - backNumber + 1) steps of 8%, with at most 10 steps. A
        // predicted end point count of 9 gives backNumber 10 and 24%; counts under 3 give 80%;
        // above 12 there is no miss.
        int missStartTurn = 12;
        int missAddTurn = 3;
        int missMaxNum = missStartTurn - missAddTurn + 1;
        float missMaxPercent = 80;

        //教えられないで入ってたらここでチェック
        int backNumber = trajectoryPrediction.GetMoveLastPoint + 1;
        if (missStartTurn < backNumber) { return; }
        if (backNumber < missAddTurn) { backNumber = missAddTurn; }

        //そのラリーの現在の回数から減算
        float missPercent = Mathf.Clamp(missStartTurn - backNumber + 1, 0, missMaxNum) * (missMaxPercent / missMaxNum);
        float missRand = Random.Range(0, 100f);
        if (missRand <= missPercent)
        {
            speedFastMiss = true;
        }
    }

    //タメ絵姿に戻す
    private void TakeBackMotion()
    {
        // Resets HitNumber and restarts the take-back state from its first frame, so a swing
        // always starts from the same pose.
        motionAnimator.SetInteger("HitNumber", 0);
        motionAnimator.enabled = true;
        motionAnimator.Play("Racket_1_1", 0, 0f);
    }

    //獲得スタミナ表示戻す、回復演出とかかいても良いかも
    //結果画面に遷移してから持続してた場合を考えてゲームエンドのYield戻した
    public void GameEndSet()
    {
        // Hands the game-end handling to the stamina gauge.
        staminaGauge.GameEndSet();
    }

    //------デバッグ用------
    //ここから
    //ラケットの作成とか
    //デバッグ用初期化
    public void DebugInitialize()
    {
        //cpuの使い用確認
        if (isPlayer1)
        {
            // Only player 1 syncs the toggle, and that racket needs cpuModeChangeToggle assigned.
            cpuModeChangeToggle.isOn = isCpu;
        }

        if (cpuDropdown != null)
        {
            //選択肢の中身作る
            CpuMst[] masters = MstData.CpuMsts;

            // One option per CPU master is appended in master order, so the dropdown index equals
            // the master index that CpuChange reads back.
            for (int i = 0; i < masters.Length; i++)
            {
                cpuDropdown.options.Add(new UnityEngine.UI.Dropdown.OptionData()
                {
                    //Debug専用ね
                    text = "id:"+ masters[i].id.ToString() + ", level:" + masters[i].level.ToString()
                });
            }

            //cpuとの試合の場合
            int cpuNumber = MstData.CpuMstNumberFromId(cpuMst.id);
            if (isCpu)
            {
                cpuDropdown.value = cpuNumber;
            }

            cpuDropdown.captionText.text = cpuDropdown.options[cpuNumber].text;
        }	
    }

    //デバッグ用cpu選択モード切替ボタン
    public void CpuModeChange()
    {
        // Recomputes the stats with the toggle's choice; model visibility is left as it is.
        isCpu = cpuModeChangeToggle.isOn;
        RacketStatusSet();
    }

    //デバッグ用cpu選択リスト
    public void CpuChange()
    {
        //絶対中身Cpu
        cpuMst = MstData.CpuMsts[cpuDropdown.value];
        cpuId = cpuMst.id;

        isCpu = true;

        RacketStatusSet();

        if (cpuModeChangeToggle != null)
        {
            cpuModeChangeToggle.isOn = true;
        }
    }
}

//ラケットのステータス情報を取得する
public class RacketInfomation
{
    /// <summary>
    /// Converts the racket ID to its master number once per stat and returns all four stats for
    /// that level.
    /// </summary>
    public static void GetIdRacketStatus(int racketId, int level, out float power, out float speed, out float stamina, out float control)
    {
        power = GetIdPower(racketId, level);
        speed = GetIdSpeed(racketId, level);
        stamina = GetIdStamina(racketId, level);
        control = GetIdControl(racketId, level);
    }

    /// <summary>
    /// Same as GetIdRacketStatus, but indexed by master number directly.
    /// </summary>
    public static void GetNumberRacketStatus(int racketNum, int level, out float power, out float speed, out float stamina, out float control)
    {
        power = GetNumerPower(racketNum, level);
        speed = GetNumerSpeed(racketNum, level);
        stamina = GetNumerStamina(racketNum, level);
        control = GetNumerControl(racketNum, level);
    }

    public static float GetIdPower(int racketId, int level)
    {
        return GetNumerPower(MstData.RacketMstNumberFromId(racketId), level);
    }
    /// <summary>
    /// A stat is its base plus (level - 1) per-level rises from level 2 up; level 1 or below
    /// returns the base. For example, base 50, rise 3, level 5 gives 62.
    /// </summary>
    public static float GetNumerPower(int racketNumber, int level)
    {
        float Power = 0;
        RacketMst racket = MstData.RacketMsts[racketNumber];
        float basePower = racket.power;
        if (level >= 2)
        {
            int risePowerCount = level - 1;
            float risePowerValue = risePowerCount * racket.risePower;
            Power = basePower + risePowerValue;
        }
        else
        {
            Power = basePower;
        }
        return Power;
    }

    public static float GetIdSpeed(int racketId, int level)
    {
        return GetNumerSpeed(MstData.RacketMstNumberFromId(racketId), level);
    }
    /// <summary>
    /// Speed follows the same base plus per-level rule as power.
    /// </summary>
    public static float GetNumerSpeed(int racketNumber, int level)
    {
        float Speed = 0;
        RacketMst racket = MstData.RacketMsts[racketNumber];
        float baseSpeed = racket.speed;
        if (level >= 2)
        {
            int riseSpeedCount = level - 1;
            float riseSpeedValue = riseSpeedCount * racket.riseSpeed;
            Speed = baseSpeed + riseSpeedValue;
        }
        else
        {
            Speed = baseSpeed;
        }
        return Speed;
    }

    public static float GetIdStamina(int racketId, int level)
    {
        return GetNumerStamina(MstData.RacketMstNumberFromId(racketId), level);
    }
    public static float GetNumerStamina(int racketNumber, int level)
    {
        float Stamina = 0;
        RacketMst racket = MstData.RacketMsts[racketNumber];
        float defaultStamina = racket.stamina;
        // Stamina is halved around a floor of 50, and so is its per-level rise: base 60, rise 4,
        // level 3 gives 80 + 4 = 84.
        float baseStamina = 50f + defaultStamina / 2f;
        if (level >= 2)
        {
            int riseStaminaCount = level - 1;
            //riseStatus / 2だから
            float riseStaminaValue = riseStaminaCount * (racket.riseStamina/2f);
            Stamina = baseStamina + riseStaminaValue;
        }
        else
        {
            Stamina = baseStamina;
        }
        return Stamina;
    }

    public static float GetIdControl(int racketId, int level)
    {
        return GetNumerControl(MstData.RacketMstNumberFromId(racketId), level);
    }
    /// <summary>
    /// Control follows the same base plus per-level rule as power.
    /// </summary>
    public static float GetNumerControl(int racketNumber, int level)
    {
        float Control = 0;
        RacketMst racket = MstData.RacketMsts[racketNumber];
        float baseControl = racket.control;
        if (level >= 2)
        {
            int riseControlCount = level - 1;
            float riseControlValue = riseControlCount * racket.riseControl;
            Control = baseControl + riseControlValue;
        }
        else
        {
            Control = baseControl;
        }
        return Control;
    }
}
