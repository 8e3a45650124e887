/*
 * Builds the free-battle select screen from master data. It shows a level-group list, a
 * game-length list and the CPUs of the chosen group, each cloned from a hidden template. The last
 * choices stored in SaveData set the starting group, game length and highlighted CPU. Picking a
 * CPU or a game length writes it back to SaveData at once. A group holds NodeMaxCount CPUs, so the
 * CPU list is rebuilt whenever the group changes. GameStart raises the battle counters and loads
 * the game scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フリーバトルの選択画面：対戦CPU、試合の長さ、レベル帯を選んで試合を始める
/// </summary>
public class FreeBattleManager : MonoBehaviour
{
    /// <summary>レベル帯ごとに並べるCPUの数 </summary>
    private const int NodeMaxCount = 10;

    private List<FreeEnemySelectNode> enemyNodes = new List<FreeEnemySelectNode>();
    private List<FreeGameTimeNode> gameTimeNodes = new List<FreeGameTimeNode>();
    private List<FreeLevelGroupNode> levelGroupNodes = new List<FreeLevelGroupNode>();
    /// <summary>
    /// Index of the shown level group; CpuMsts entries from levelGroup * NodeMaxCount onward belong
    /// to it.
    /// </summary>
    private int levelGroup;

    /// <summary>生成のひな形 </summary>
    [SerializeField] private FreeEnemySelectNode enemyNodeOriginal;
    [SerializeField] private FreeGameTimeNode gameTimeNodeOriginal;
    [SerializeField] private FreeLevelGroupNode levelGroupNodeOriginal;
    /// <summary>閉じたドロップダウンに出す選択中の文字 </summary>
    [SerializeField] private Text gameTimeText;
    [SerializeField] private Text levelGroupText;

    private void Start()
    {
        SoundManager.PlayBgm(SoundName.Bgm.BGM_FreeSelect);

        // The group comes from the last CPU picked, e.g. CPU index 23 falls in group 2.
        levelGroup = SaveData.FreeLastSelectNumber / NodeMaxCount;
        // Ceiling division: 25 CPUs give 3 groups, the last holding 5.
        int groupCount = (MstData.CpuMsts.Length + NodeMaxCount - 1) / NodeMaxCount;
        for (int i = 0; i < groupCount; i++)
        {
            FreeLevelGroupNode node = Clone(levelGroupNodeOriginal);
            node.LevelGroupSet(i, NodeMaxCount);
            node.SelectFrameCheck(levelGroup);
            levelGroupNodes.Add(node);
        }
        // Clone re-shows the template each time, so the template is hidden only after all copies
        // are made.
        levelGroupNodeOriginal.gameObject.SetActive(false);
        // For group 2 the label reads Lv.21 to Lv.30; it shows the full group range even when the
        // last group has fewer CPUs.
        levelGroupText.text = "Lv." + (levelGroup * NodeMaxCount + 1) + "～Lv." + ((levelGroup + 1) * NodeMaxCount);

        for (int i = 0; i < MstData.FreeBattleMsts.Length; i++)
        {
            FreeGameTimeNode node = Clone(gameTimeNodeOriginal);
            node.GameTimeNodeSet(i);
            node.SelectFrameCheck(SaveData.FreeLastSelectGameTime);
            gameTimeNodes.Add(node);
        }
        gameTimeNodeOriginal.gameObject.SetActive(false);
        // The saved game-length index picks the master row whose point and game counts fill the
        // label.
        FreeBattleMst mst = MstData.FreeBattleMsts[SaveData.FreeLastSelectGameTime];
        gameTimeText.text = string.Format(Localization.GetText("60"), mst.pointCount, mst.gameCount);

        EnemyNodeSet();
    }

    /// <summary>
    /// 選んだレベル帯のCPUを並べ直す
    /// </summary>
    private void EnemyNodeSet()
    {
        foreach (FreeEnemySelectNode node in enemyNodes)
        {
            Destroy(node.gameObject);
        }
        enemyNodes.Clear();

        int start = levelGroup * NodeMaxCount;
        // Clamped so the last, shorter group stops at the end of CpuMsts.
        int end = Mathf.Min(start + NodeMaxCount, MstData.CpuMsts.Length);
        for (int i = start; i < end; i++)
        {
            FreeEnemySelectNode node = Clone(enemyNodeOriginal);
            // FreeLastSelectNumber is a global CpuMsts index (Start divides it by NodeMaxCount),
            // while i - start is the slot within this group.
            node.NodeSet(MstData.CpuMsts[i], i - start, SaveData.FreeLastSelectNumber);
            enemyNodes.Add(node);
        }
        enemyNodeOriginal.gameObject.SetActive(false);
    }

    private T Clone<T>(T original) where T : Component
    {
        // ひな形を表示してから複製し、複製が表示された状態で始まるようにする
        original.gameObject.SetActive(true);
        T node = Instantiate(original);
        node.transform.SetParent(original.transform.parent);
        node.transform.localScale = Vector3.one;
        // Scale and position are reset after reparenting, since SetParent keeps the world
        // transform by default.
        node.transform.localPosition = Vector3.zero;
        return node;
    }

    public void CpuSelect(int cpuNum)
    {
        // Saved right away, so reopening the screen starts on this CPU's group.
        SaveData.FreeLastSelectNumber = cpuNum;
        foreach (FreeEnemySelectNode node in enemyNodes)
        {
            node.SelectCheck(cpuNum);
        }
    }

    public void GameTimeSelect(int gameTimeNum, string label)
    {
        SaveData.FreeLastSelectGameTime = gameTimeNum;
        gameTimeText.text = label;
        foreach (FreeGameTimeNode node in gameTimeNodes)
        {
            node.SelectFrameCheck(gameTimeNum);
        }
    }

    public void LevelGroupSelect(int groupNumber, string label)
    {
        // Changing group leaves FreeLastSelectNumber as it is; only the shown CPU list is rebuilt.
        levelGroup = groupNumber;
        levelGroupText.text = label;
        foreach (FreeLevelGroupNode node in levelGroupNodes)
        {
            node.SelectFrameCheck(groupNumber);
        }
        EnemyNodeSet();
    }

    /// <summary>
    /// 対戦開始：再戦（GameController.SceneReset）と同じく試合を数える
    /// </summary>
    public void GameStart()
    {
        // The battle type is set before the scene change so it is in place when the game scene
        // loads.
        GameController.BattleTypeSet = GameController.BattleType.FreeBattle;
        SaveData.FreeBattleCount++;
        SaveData.DailyFreeBattleCount++;
        SaveData.BattleAllCount++;
        SceneChange.FadeInOut(SceneName.Game);
    }
}
