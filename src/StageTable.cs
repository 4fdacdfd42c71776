/*
 * Holds a stage's type, enemy table and ordered list of level tables, looked up either by a
 * wrapped level number or by id.
 */
using OneLine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(menuName = "traffic-run/Create StageTable", fileName = "StageTable")]
public class StageTable : ScriptableObject
{
    /// <summary>最大レベル数</summary>
    public int MaxLevel { get { return levelList.Count; } }

    [System.Serializable]
    public class StageInfo
    {
        public int id;
        public LevelTable levelTable;
    }

    [SerializeField]
    public StageType stageType;
    [SerializeField]
    public EnemyTable enemyTable;

    [SerializeField, OneLine.OneLine]
    public List<StageInfo> levelList;

    public LevelTable GetLevelTable(int currentLevel)
    {
        // レベルテーブル0のインデックスはクリア報酬用のダミーなので除外
        var max = MaxLevel - 1;
        // Example: 11 entries give max 10, so level 23 maps to 3 and returns entry 4.
        var index = currentLevel % max;
        // クリア報酬を0番に入れているのでそれを除いて配置し直す必要あり
        return levelList[index + 1].levelTable;
    }

    public LevelTable GetTargetLevelTable(int levelNumber)
    {
        // Matches on id rather than list position; the first match wins, and no match returns
        // null.
        var stageInfo = levelList.FirstOrDefault(n => n.id == levelNumber);
        if (stageInfo == null) return null;
        return stageInfo.levelTable;
    }
}
