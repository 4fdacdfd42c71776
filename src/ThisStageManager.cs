/*
 * Chooses the level layout for the current level, hands it to StageCreater, then reports progress
 * as floors are reached. Levels above 142 read from table A. Level 0 with the tutorial flag uses
 * the tutorial table. Other levels use the selected table A or B, and a random endless layout is
 * generated when that table has no entry. CreateNextFloor and UpdateCurrentProgress rely on
 * CreateStage having set currentTable.
 */
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

[RequireComponent(typeof(StageCreater))]
public class ThisStageManager : StageManager
{
    [SerializeField] private StageTable stageTableA;
    [SerializeField] private StageTable stageTableB;
    [SerializeField] private LevelTable tutorialStageTable;
    private StageCreater stageCreater;
    private LevelTable currentTable;
    private StageTable currentStageTable;
    private int stageType;
    private bool useTutorial;

    public float ProgressRate { get; private set; }
    public EnemyTable CurrentEnemyTable { get => currentStageTable.enemyTable; }
    public bool IsUseTutorial { get => useTutorial; }

    public void UpdateUseTutorial(bool use)
    {
        useTutorial = use;
    }

    public void UpdateUseStageTable(int _stageType)
    {
        stageType = _stageType;
        // Any value other than 0 selects table B.
        if (stageType == 0) currentStageTable = stageTableA;
        else currentStageTable = stageTableB;
    }

    protected override void Awake()
    {
        base.Awake();
        stageCreater = GetComponent<StageCreater>();
        // A table chosen before Awake is kept; otherwise table A is the default.
        if(currentStageTable == null)
        {
            currentStageTable = stageTableA;
            stageType = 0;
        }
    }

    private LevelTable GetLevelStage(int levelNumber)
    {
        // Out-of-range levels are clamped: level 500 with MaxLevel 100 reads entry 99.
        levelNumber = Mathf.Clamp(levelNumber, 0, currentStageTable.MaxLevel - 1);
        return currentStageTable.levelList[levelNumber].levelTable;
    }
    
    public override void CreateStage()
    {
        int level = SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel;

        // Above 142, table A is used whatever table or tutorial flag is selected.
        if(level > 142)
        {
            currentTable = stageTableA.GetLevelTable(level);
        }
        else
        {
            if(level == 0 && useTutorial)
            {
                currentTable = tutorialStageTable;
            }
            else
            {
                currentTable = currentStageTable.GetTargetLevelTable(level);
                
                // A null entry falls back to a generated layout.
                if (currentTable == null) currentTable = CreateInfiniteStage(level);
            }
        }
        
        stageCreater.CreateStage(currentTable);
    }

    private LevelTable CreateInfiniteStage(int currentLevel)
    {
        // Floor count is 30 up to level 60, 20 for levels 61 to 80, and 25 above 80.
        int count = 30;
        if (currentLevel > 60) count = 20;
        if (currentLevel > 80) count = 25;

        LevelTable result = new LevelTable
        {
            floorList = new List<LevelTable.Floor>()
        };

        for(int i = 0; i < count; i++)
        {
            int targetIndex = 0;

            //じょじょに難しくしていきます
            if (currentLevel > 60 && currentLevel <= 80)
            {
                // Weights are in the order Building, Signal, Train, Road, matching the switch
                // below.
                targetIndex = GetRandomIndexWithWeight(10,10,5,10);
            }else if(currentLevel > 80)
            {
                // Above 80 the weights favor buildings: 16 of 48.
                targetIndex = GetRandomIndexWithWeight(16,10,7,15);
            }
            else
            {
                // Up to level 60 a floor is a road 20 times in 50.
                targetIndex = GetRandomIndexWithWeight(13,10,7,20);
            }

            switch (targetIndex)
            {
                case 0:
                    result.floorList.Add(new LevelTable.Floor(LineType.Building, 0));
                    break;
                case 1:
                    result.floorList.Add(new LevelTable.Floor(LineType.Signal, 0));
                    break;
                case 2:
                    result.floorList.Add(new LevelTable.Floor(LineType.Train, 0));
                    break;
                default:
                    result.floorList.Add(new LevelTable.Floor(LineType.Road, 0));
                    break;
            }
        }

        return result;
    }

    private int GetRandomIndexWithWeight(params int[] weightArray)
    {
        int totalWeight = 0;
        for(int i = 0; i < weightArray.Length; i++)
        {
            totalWeight += weightArray[i];
        }

        //乱数値
        var rand = Random.Range(1, totalWeight + 1);

        int result = -1;
        // rand runs from 1 to the total, and each weight is subtracted until one covers the rest.
        // With weights 13,10,7,20 and rand 25: 25>13 leaves 12, 12>10 leaves 2, and 2<=7 gives
        // index 2.
        for(int i = 0; i < weightArray.Length; i++)
        {
            if (rand <= weightArray[i])
            {
                result = i;
                break;
            }
            rand -= weightArray[i];
        }

        return result;
    }

    public override void CreateNextFloor()
    {
        // Once every floor is built, further calls do nothing.
        if (stageCreater.IsCreatedAllFloor) return;
        stageCreater.CreateNextFloor();
    }

    public override void UpdateCurrentProgress(int floorId)
    {
        int max = currentTable.MaxFloorCount;
        // floorId is clamped and made 1-based. With 30 floors, floorId 0 gives 1/30 and floorId 29
        // or above gives 1.
        int current = Mathf.Clamp(floorId, 0, max) + 1;
        ProgressRate = Mathf.Clamp01((float)current / max);
        SingletonMonoBehaviour<LevelManager>.Instance.UpdateProgress(ProgressRate);
    }
}
