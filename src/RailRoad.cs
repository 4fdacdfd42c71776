/*
 * Railway crossing side. Activate binds it to a floor, picks the train's side at random and starts
 * the crossing alarm. SpawnTrain then puts a train beyond that side of the floor, sends it across
 * and runs the floor's gimmick hook on it. The first crash stops the alarm, and later crashes are
 * ignored.
 */
using UnityEngine;
using Dralavel;

public class RailRoad : BaseSide, ITrainRoad {
    BaseFloor myFloor;
    CrossingAlarm alarm;
    Train train;
    Coroutine cor;
    bool isRight;
    bool isCrash;

    protected override void Awake() {
        base.Awake();

        alarm = GetComponentInChildren<CrossingAlarm>();
    }

    /// <summary>
    /// This is an overload, not an override of BaseSide.Activate; it sets myFloor, which SpawnTrain
    /// and GetMaxPos need first.
    /// </summary>
    public void Activate(BaseFloor floor) {
        myFloor = floor;
        Activate();

        isRight = Random.value < 0.5f;

        alarm.Activate();
        isCrash = false;
    }

    protected override void OnDeactivate() {
        alarm.Deactivate();

        base.OnDeactivate();
    }

    public void SpawnTrain() {
        var spawnPos = GetMaxPos(isRight, false);
        if (isRight) {
            spawnPos.x += myFloor.RoadLength * 0.5f;
        }
        else {
            spawnPos.x -= myFloor.RoadLength * 0.5f;
        }
        // GetMaxPos already lies half a road length out and this adds the other half, so the train
        // starts a full RoadLength from the centre. For example, RoadLength 40 gives an offset of
        // 40 and a distance of 80.
        float distance = Mathf.Abs(spawnPos.x - MyWorldPos.x) * 2;
        SpawnObstacle(SpawnerType.Train, spawnPos, isRight, distance);
    }

    protected virtual void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRightLane, float distance, float speedRate = 1f) {
        var obstacle = ObjectPutter.Instance.PutObject(type).GetComponent<Obstacle>();

        Vector3 rotate = Vector3.up * 90f;
        // The right side yaws -90 to face -x and the left side +90 to face +x, so both head toward
        // the crossing.
        if (isRightLane) rotate *= -1f;

        obstacle.MoveWorldPos(spawnPos);
        obstacle.UpdateWorldRotation(rotate);
        obstacle.Init(myFloor, distance, speedRate);

        //ギミック
        if (myFloor.MyFloorInfo.myGimmick != null) {
            myFloor.MyFloorInfo.myGimmick.OnSpawnObstacle(obstacle);
        }
    }

    protected virtual Vector3 GetMaxPos(bool isRight, bool isShift = true) {
        var maxPos = MyWorldPos + Vector3.up * 0.02f;
        if (isRight) {
            maxPos += Vector3.right * myFloor.RoadLength * 0.5f;
            if (isShift) maxPos += Quaternion.Euler(myFloor.SlopeAngle, 0f, 0f) * Vector3.back * myFloor.RoadWidth * 0.25f;
        }
        else {
            maxPos += Vector3.left * myFloor.RoadLength * 0.5f;
            if (isShift) maxPos += Quaternion.Euler(myFloor.SlopeAngle, 0f, 0f) * Vector3.forward * myFloor.RoadWidth * 0.25f;
        }

        return maxPos;
    }

    public override void OnCrash() {
        if (isCrash) return;
        isCrash = true;
        alarm.StopAlart();
    }
}
