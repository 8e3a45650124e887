// The start program's scene list (Scenes.cs): what the Game scene file would hold that its jobs need.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>The layer of the shuttle's touch collider, which the rackets' ray looks for.</summary>
    const int ShuttleLayer = 8;

    /// <summary>
    /// Game: the court (serve spots 4 m either side of the net, 1 m up; the two passing points over
    /// the net; the CPU's home spot), the main camera on CameraMove's object behind player 1,
    /// looking down the court, and one orthographic UI camera; player 1 is the human, player 2
    /// the CPU, each racket with its own skill action and stamina gauge; the shuttle carries a
    /// kinematic Rigidbody and its net collider on its own object and a touch collider on its
    /// model, on the shuttle layer; the predicted flight drawn with 40 points (2 s, so that it
    /// reaches the floor); the diamond ring and bonus target templates over the net (the targets
    /// with their four kinds); the tutorial's four area marks and its own end dialog; the result's
    /// score panels and medals; what the scene keeps hidden until it is shown.
    /// </summary>
    static void GameSetup(GameObject[] roots)
    {
        var game = roots[0].GetComponent<GameController>();
        var player1 = (Racket)Get(game, "player1");
        var player2 = (Racket)Get(game, "player2");
        ((Transform)Get(game, "player1ServePos")).position = new Vector3(0, 1, -4);
        ((Transform)Get(game, "player2ServePos")).position = new Vector3(0, 1, 4);
        Set(player1, "isPlayer1", true);
        player2.isCpu = true;
        Set(player2, "defaultRacketPos", new Vector3(0, 0, 5));

        var passingPoints = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            passingPoints[i] = (Transform)Get(i == 0 ? player1 : player2, "shuttlePassingPoint");
            passingPoints[i].SetParent(game.transform, false);
            passingPoints[i].localPosition = new Vector3(0, 2, 0);
        }
        Set(game, "shuttlePassingPoints", passingPoints);

        var cameraMove = (CameraMove)Get(game, "cameraMove");
        cameraMove.transform.position = new Vector3(0, 2.5f, -7);
        cameraMove.transform.rotation = Quaternion.Euler(10, 0, 0);
        var mainCamera = cameraMove.gameObject.AddComponent<Camera>();
        var canvasCamera = (Camera)Get(player1, "canvasCamera");
        canvasCamera.transform.SetParent(game.transform, false);
        canvasCamera.orthographic = true;
        foreach (Racket racket in new[] { player1, player2 })
        {
            Object.DestroyImmediate(((Camera)Get(racket, "mainCamera")).gameObject);
            Set(racket, "mainCamera", mainCamera);
            if (racket == player2) Object.DestroyImmediate(((Camera)Get(racket, "canvasCamera")).gameObject);
            Set(racket, "canvasCamera", canvasCamera);
            Set(racket, "shuttleLayer", (LayerMask)(1 << ShuttleLayer));
        }
        Set(player2, "skillAction", Held<RacketSkillAction>(player2.transform, "skillAction"));
        Set(player2, "staminaGauge", Held<StaminaGauge>(player2.transform, "staminaGauge"));

        var shuttle = (Shuttle)Get(game, "shuttle");
        Object.DestroyImmediate(((Rigidbody)Get(shuttle, "myRd")).gameObject);
        var body = shuttle.gameObject.AddComponent<Rigidbody>();
        body.isKinematic = true;
        Set(shuttle, "myRd", body);
        var netCollider = shuttle.gameObject.AddComponent<Collider>();
        netCollider.enabled = false;
        Set(shuttle, "colliders", new[] { netCollider });
        var model = (Transform)Get(shuttle, "shuttleModel");
        model.SetParent((Transform)Get(shuttle, "modelParent"), false);
        model.gameObject.AddComponent<Collider>();
        model.gameObject.layer = ShuttleLayer;

        Set(Get(game, "trajectoryPrediction"), "positionCountMax", 40);
        ((DiamondRing)Get(game, "diamondRingOriginal")).transform.localPosition = new Vector3(0, 2, 0);
        BonusTargets((BonusModePlayManager)Get(game, "bonusModeManager"));

        var tutorial = (TutorialManager)Get(game, "tutorialManager");
        var marks = new GameObject[4];
        for (int i = 0; i < marks.Length; i++) marks[i] = Child<Transform>(tutorial, "AreaMark" + (i + 1)).gameObject;
        Set(tutorial, "sideTutorialClearObje", marks);
        var endDialog = Child<DialogOpenClose>(tutorial, "tutorialEndDialog");
        new GameObject("Frame").transform.SetParent(endDialog.transform);
        new GameObject("Back Filter").transform.SetParent(endDialog.transform);
        endDialog.gameObject.SetActive(false);
        Set(tutorial, "tutorialEndDialog", endDialog);

        Hide(game, "targetStage", "bonusResult", "tutorialManager", "bonusModeManager", "pauseDialog");
        var result = (Result)Get(game, "result");
        ResultPanels(result);
        Hide(result, "resultDialog", "medalDialog", "tapFilter", "rewardButton", "hintAdMobDialog", "rewardGetDialog");
        var playEffect = (PlayEffect)Get(game, "playEffect");
        Hide(playEffect, "userPoint", "changeEnd", "deuce", "gamePoint", "matchPoint", "gameWonBy", "matchWonBy", "serveChange", "gameStart", "racketHit", "racketHit2");
        var stageEffect = (StageEffect)Get(game, "stageEffect");
        Hide(stageEffect, "changeServe", "shuttleIn", "shuttleEnemyIn", "shuttleOut", "shuttleEnemyOut", "shuttleNet", "shuttleEnemyNet");
    }

    /// <summary>
    /// The result dialog's two score panels (won 0, lost 1), each with a slot per game of the
    /// longest match (a score for each player) and the games won; the medal dialog's three medals.
    /// </summary>
    static void ResultPanels(Result result)
    {
        var dialog = (GameObject)Get(result, "resultDialog");
        int games = MstData.FreeBattleMsts.Max(m => m.gameCount);
        var panels = new ResultScore[2];
        for (int p = 0; p < panels.Length; p++)
        {
            panels[p] = Child<ResultScore>(dialog.transform, p == 0 ? "winScore" : "loseScore");
            var slots = new CanvasGroup[games];
            var player1 = new Text[games];
            var player2 = new Text[games];
            for (int i = 0; i < games; i++)
            {
                slots[i] = Child<CanvasGroup>(panels[p], "Game" + (i + 1));
                player1[i] = Child<Text>(slots[i], "player1Score");
                player2[i] = Child<Text>(slots[i], "player2Score");
            }
            Set(panels[p], "scores", slots);
            Set(panels[p], "player1ScoreTexts", player1);
            Set(panels[p], "player2ScoreTexts", player2);
            Set(panels[p], "player1GameCountText", Child<Text>(panels[p], "player1GameCount"));
            Set(panels[p], "player2GameCountText", Child<Text>(panels[p], "player2GameCount"));
        }
        Set(result, "resultScores", panels);

        var medalDialog = (MedalDialog)Get(result, "medalDialog");
        string[] medals = { "bronze", "silver", "gold" };
        Set(medalDialog, "medals", medals.Select(m =>
        {
            var image = Child<Image>(medalDialog, m);
            image.sprite = new Sprite { name = m };
            return image;
        }).ToArray());
    }

    /// <summary>
    /// The bonus target template: its moving part 3 m above it (2 m over the net for the first
    /// slot) and one target child per kind (0 to 3), each with its animator and image.
    /// </summary>
    static void BonusTargets(BonusModePlayManager manager)
    {
        var target = (BonusTargetParent)Get(manager, "bonusTargetParentOriginal");
        var move = (Animator)Get(target, "moveAnimator");
        move.transform.localPosition = new Vector3(0, 3, 0);
        var children = new BonusTargetChild[4];
        for (int i = 0; i < children.Length; i++)
        {
            children[i] = Child<BonusTargetChild>(move, "Target" + i);
            Set(children[i], "parent", target);
            Set(children[i], "targetAnimator", Child<Animator>(children[i], "targetAnimator"));
            Set(children[i], "targetImage", Child<SpriteRenderer>(children[i], "targetImage"));
        }
        Set(target, "bonusTargetChildren", children);
    }
}
