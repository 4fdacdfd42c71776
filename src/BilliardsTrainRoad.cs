/*
 * Turns the angled lane into a level crossing: a child CrossingAlarm is placed along the lane, a
 * train is spawned off one end to run along it, and the first crash silences the alarm. The turn
 * direction used by later fillers and by the train comes from freeParam3 rather than from the
 * angle's sign.
 */
using UnityEngine;

using Dralavel;

public class BilliardsTrainRoad : BilliardsRoad, ITrainRoad
{
    CrossingAlarm alarm;
    Train train;

    Coroutine cor;

    bool spawnTrainDirect;


    protected override void Awake()
    {
        base.Awake();
        alarm = GetComponentInChildren<CrossingAlarm>();
    }

    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);

        // Runs after base.Place, so the filler built in MakeRoad still used the angle's sign; only
        // SetNextFloor and SpawnTrain see this value.
        isRightStraight = floorInfo.freeParam3 == 0;

        alarm.InitPos(floorInfo.freeParam1, laneLength);
    }

    protected override void OnActivate()
    {
        alarm.Activate();
        isCrash = false;
    }

    protected override void OnDeactivate()
    {
        alarm.Deactivate();
        
        base.OnDeactivate();
    }


    public void SpawnTrain()
    {
        Vector3 spawnPos = GetMaxPos(isRightStraight, false);
        // With laneLength 20 and no buffer this is 100.
        int distance = laneLength * 5 + LengthBuffer;

        SpawnObstacle(SpawnerType.Train, spawnPos, isRightStraight, distance, 1f);
    }

    protected override Vector3 GetMaxPos(bool isRight, bool isShift = true)
        => MyWorldPos + Vector3.up * 0.02f + Forward * laneLength * 3f * (isRight ? -1 : 1);

    protected override void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRight, float distance, float speedRate = 1)
    {
        Obstacle spawnerComp = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(type).GetComponent<Obstacle>();

        spawnerComp.MoveWorldPos(spawnPos);
        // The train faces along Forward from behind, or against it from ahead; no gimmick is
        // notified here.
        spawnerComp.transform.forward = Forward * (isRight ? 1 : -1);

        spawnerComp.Init(this, distance, speedRate);
    }


    public override void OnCrash()
    {
        if (isCrash) return;
        isCrash = true;

        alarm.StopAlart();
    }
}
