/*
 * Builds a level's floors as a linked chain and deactivates them behind the player. CreateStage
 * lays a few empty lead-in floors and then the first batch from the LevelTable. CreateNextFloor
 * adds one table floor per call and, after the last one, a goal and empty run-out floors. Each new
 * floor is linked from the previous one, and currentEndFloor tracks the oldest live floor. While
 * the player is Operational or Ignore, a coroutine walks that chain every half second and
 * deactivates floors far enough behind; player and goal events start and stop it.
 */
using Dralavel;
using System.Collections;
using UnityEngine;

public class StageCreater : MonoBehaviour
{
    [SerializeField]
    private PlayerProvider playerProvider;

    [SerializeField, Range(1, 6)]
    private float roadWidth = 4;

    [SerializeField, Range(10, 200)]    
    private float roadLegnth = 100;

    [SerializeField, Range(5, 30)]
    int firstCreateFloorCount = 10;

    [SerializeField, Range(1, 10)]
    int afterRemoveFloorCount = 5;

    [SerializeField, Range(5, 30)]
    int afterGoalFloorCount = 20;

    public BaseFloor PrevSpawnFloor { get { return prevSpawnFloor; } }

    public BaseFloor CurrentEndFloor { get { return currentEndFloor; } }

    private LevelTable currentTable;

    private BaseFloor prevSpawnFloor;
    private BaseFloor currentEndFloor;

    private int currentIndex = 0;

    /// <summary>
    /// Becomes true once every table floor has been created; CreateNextFloor uses it both to stop
    /// and to trigger the goal.
    /// </summary>
    public bool IsCreatedAllFloor { get { return currentTable.MaxFloorCount <= currentIndex; } }

    /// <summary>
    /// Counts every floor created across all stages, lead-in and run-out floors included. It is
    /// never reset and is passed to each floor's Init.
    /// </summary>
    int totalSpawnFloorCount = 0;

    public float RoadWidth
    {
        get { return roadWidth; }
    }

    public float GoalPos {
        get;
        private set;
    }

    Coroutine removeCor;

    private void Awake()
    {
        // Removal runs only while the player is active: activation and reactivation restart it,
        // and deactivation or reaching the goal stops it.
        playerProvider.onActivateAction += () => { ActivateRemoveFloor(); };
        playerProvider.onDeactivateAction += (Obstacle obs, float value) => { DeactivateRemoveFloor(); };
        playerProvider.onReactivateAction += () => { ActivateRemoveFloor(); };
        SingletonMonoBehaviour<GameManager>.Instance.OnGoal += () => { DeactivateRemoveFloor(); };
    }

    public void CreateStage(LevelTable targetTable)
    {
        currentIndex = 0;
        currentTable = targetTable;

        int usingCount = Mathf.Min(currentTable.MaxFloorCount, firstCreateFloorCount);

        // Six lead-in floors on the very first stage, two when a previous chain exists. They get
        // floor numbers −addBefore to −1, for example −6 to −1.
        int addBefore = 2;
        if (prevSpawnFloor == null) addBefore = 6;

        //-2とかに生成してプレイヤーの移動アニメーションを開始する
        for (int i = 0; i < addBefore; i++)
        {
            CreateFloor(new LevelTable.Floor(LineType.None, 0), -addBefore + i);
        }

        currentIndex = 0;
        while (currentIndex < usingCount)
        {
            // currentIndex must still equal this floor's table index while CreateFloor runs,
            // because its bridge and signal checks read entry currentIndex+1; the increment comes
            // after.
            CreateFloor(currentTable.floorList[currentIndex], currentIndex);
            currentIndex++;
        }

        //現在生成している数が一最初に生成する値以下ならゴール生成する
        if (currentTable.MaxFloorCount <= firstCreateFloorCount)
        {
            // Example: 8 table floors with firstCreateFloorCount 10 finish here. With 25, only 10
            // are made now, and CreateNextFloor adds the goal after the 25th.
            CreateGoal();
            CreateFloorAfterGoal();
        }
    }

    private void CreateFloor(LevelTable.Floor floorInfo, int floorNum)
    {
        BaseFloor baseFloor = null;

        SpawnerType type = SpawnerType.Null;
        // Signal and Building both map to BuildingSpace; a Signal floor differs only by the
        // traffic signal added below.
        switch (floorInfo.lineType)
        {
            case LineType.None:
                type = SpawnerType.AirSpace;
                break;
            case LineType.Road:
                type = SpawnerType.Road;
                break;
            case LineType.Signal:
                type = SpawnerType.BuildingSpace;
                break;
            case LineType.Train:
                type = SpawnerType.TrainRoad;
                break;
            case LineType.Building:
                type = SpawnerType.BuildingSpace;
                break;
            case LineType.Cliff:
                type = SpawnerType.Cliff;
                break;
            case LineType.River:
                type = SpawnerType.River;
                break;
            case LineType.Billiards:
                type = SpawnerType.BilliardsRoad;
                break;
            case LineType.TrainBilliards:
                type = SpawnerType.BilliardsTrainRoad;
                break;
            case LineType.ThreeLine:
                type = SpawnerType.ThreeLineRoad;
                break;
            case LineType.Horizontal:
                type = SpawnerType.HorizontalRoad;
                break;
            case LineType.Tutorial_start:
                type = SpawnerType.Tutorial_start;
                break;
            case LineType.Tutorial_end:
                type = SpawnerType.Tutorial_end;
                break;
            case LineType.RoundAbout:
                type = SpawnerType.Roundabout;
                break;
            case LineType.Bridge:
                type = SpawnerType.Bridge;
                break;
            case LineType.Highway:
                type = SpawnerType.Highway;
                break;
            case LineType.UpRoundAbout:
                type = SpawnerType.UpRoundabout;
                break;
            case LineType.MovableBridge:
                type = SpawnerType.MovableBridge;
                break;
            case LineType.DashCarRoad:
                type = SpawnerType.DashCarRoad;
                break;
            case LineType.ThroughRoundAbout:
                type = SpawnerType.ThroughRoundAbout;
                break;
            case LineType.Asterisk:
                type = SpawnerType.AsteriskRoad;
                break;
        }

        baseFloor = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(type).GetComponent<BaseFloor>();

        //参考にしている動く橋ギミックの場合、川もしくは何も参照してなかったら邪魔なので識別子として河の上にあるか、いなかけりゃ海の上にあるのかで状態変化
        if (floorInfo.lineType == LineType.MovableBridge && currentIndex + 1 < currentTable.MaxFloorCount)
        {
            if (currentTable.floorList[currentIndex + 1].lineType == LineType.River)
            {
                baseFloor.GetComponent<MovableBridge>().UpdateState(true);
            }
            else
            {
                baseFloor.GetComponent<MovableBridge>().UpdateState(false);
            }
        }

        //後ろに道路がある場合は信号を建てる
        if (floorInfo.lineType == LineType.Signal && currentIndex + 1 < currentTable.MaxFloorCount && currentTable.floorList[currentIndex + 1].lineType == LineType.Road)
        {
            baseFloor.GetComponent<AirSpace>().PutTrafficSignal();
        }

        // Init receives the previous floor before the link below is made. The chain therefore runs
        // from oldest to newest through NextFloor, which ThroughFloor follows.
        baseFloor.Init(prevSpawnFloor, floorInfo, roadLegnth, roadWidth, floorNum, totalSpawnFloorCount);

        if (prevSpawnFloor != null) prevSpawnFloor.SetNextFloor(baseFloor);
        prevSpawnFloor = baseFloor;

        // Set only for the first floor ever created; after that, ThroughFloor advances it as
        // floors are removed.
        if (currentEndFloor == null) currentEndFloor = baseFloor;

        totalSpawnFloorCount++;
    }

    private void CreateFloorAfterGoal()
    {
        for (int i = 0; i < afterGoalFloorCount; i++)
        {
            // All run-out floors use floor number −10.
            CreateFloor(new LevelTable.Floor(LineType.None, 0), -10);
        }
    }

    public void CreateNextFloor()
    {
        if (IsCreatedAllFloor)
        {
            return;
        }

        CreateFloor(currentTable.floorList[currentIndex], currentIndex);
        currentIndex++;
        if (IsCreatedAllFloor)
        {
            CreateGoal();
            CreateFloorAfterGoal();
        }
    }

    private void CreateGoal()
    {
        var goal = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.Goal);
        // The goal gets the table's floor count as its number but does not become prevSpawnFloor.
        // The run-out floors are therefore linked from the last table floor.
        goal.GetComponent<Goal>().Init(prevSpawnFloor, new LevelTable.Floor(LineType.None, 0), roadLegnth, roadWidth, currentTable.floorList.Count, totalSpawnFloorCount);
        this.GoalPos = goal.transform.position.z;
    }

    private MeshInfo GetMeshInfo(Vector3 position, float width)
    {
        var info = new MeshInfo(position, Vector3.forward);
        // Example: width 4 puts the mesh edges 2 units either side of position along X.
        var halfX = width / 2;
        info.SetMeshWidth(position + Vector3.right * halfX, position + Vector3.left * halfX);
        return info;
    }

    #region フロアデンアクティブ

    private void ActivateRemoveFloor()
    {
        if (removeCor != null) StopCoroutine(removeCor);
        removeCor = StartCoroutine(RemoveNeedlessFloor());
    }

    private void DeactivateRemoveFloor()
    {
        if (removeCor != null) StopCoroutine(removeCor);
    }

    private IEnumerator RemoveNeedlessFloor()
    {
        var duration = new WaitForSeconds(0.5f);
        // The state is checked once per cycle, before the wait, so one more ThroughFloor call can
        // run after the player leaves these states.
        while (playerProvider.MyState == ActorState.State.Operational || playerProvider.MyState == ActorState.State.Ignore)
        {
            yield return duration;
            //プレイヤーが通り過ぎたfloorを削除
            ThroughFloor(playerProvider.CurrentFloor.TotalFloorId);
        }
    }

    //floorをデアクティブにする  nullを考慮しないとGoalで止まる
    private void ThroughFloor(int nowTotalFloorId)
    {
        // Gap in total-floor ids between the player's floor and the oldest live floor.
        int floorDiff = nowTotalFloorId - currentEndFloor.TotalFloorId;

        //一気にボーナスとかでフレーム飛ばしを行った時にnullポインターされるため、前方にいる時を考慮している分岐を作る
        if (afterRemoveFloorCount*2 <= floorDiff)
        {
            //残りのFloor分が多い時は一要素、一要素削除していく
            while (afterRemoveFloorCount <= floorDiff)
            {
                if (currentEndFloor.NextFloor == null)
                {
                    return;
                }

                var nextFloor = currentEndFloor.NextFloor;
                if (currentEndFloor != null)
                {
                    currentEndFloor.Deactivate();
                }
                currentEndFloor = nextFloor;

                floorDiff = (nowTotalFloorId - currentEndFloor.TotalFloorId);
            }
        }
        //残りのFloor分が少ない時は一要素だけ削除
        else if (afterRemoveFloorCount <= floorDiff)
        {
            var nextFloor = currentEndFloor.NextFloor;
            if (currentEndFloor != null)
            {
                currentEndFloor.Deactivate();
            }
            currentEndFloor = nextFloor;
        }
    }

    #endregion

}
