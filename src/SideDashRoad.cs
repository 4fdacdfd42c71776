/*
 * Side road that can send fast dash cars. Activation fixes traffic to run right, sets a speed rate
 * of 0.6 to 1 and reads the dash chance from the floor's freeParam3. Obstacles start at one end
 * along MyTrans.right and keep spawning at the given interval while isCrash is false.
 */
using UnityEngine;
using System.Collections;
using Dralavel;

public class SideDashRoad : SideSingleRoad {
    float spawnDashCarThreshold;

    public override void Activate(BaseFloor floor, System.Func<float> spawnInterval) {
        base.Activate(floor, () => Random.Range(2.5f, 5f));

        speedRate = Mathf.Lerp(0.6f, 1f, Random.value);
        spawnDashCarThreshold = Mathf.Clamp01(floor.MyFloorInfo.freeParam3);
        isRightStraight = true;
    }

    protected override IEnumerator SpawnObstacle(System.Func<float> interval) {
        yield return new WaitForSeconds(Random.Range(0.3f, 1.5f));
        while (!isCrash) {
            Vector3 spawnPos = GetMaxPos(isRightStraight, false);
            PutObstacle(spawnPos, isRightStraight);
            yield return new WaitForSeconds(interval.Invoke());
        }
    }

    protected override IEnumerator PutFirstObstacle() {
        yield return null;
        yield return null;
        yield return null;

        int max = Random.Range(1, 3);
        var pos = GetMaxPos(isRightStraight, false);
        for (int n = 0; n < max; n++) {
            // Steps back toward the centre from the spawn end, 12 to 20 units per obstacle, for 1
            // or 2 obstacles.
            pos += MyTrans.right * Random.Range(12f, 20f) * (isRightStraight ? -1 : 1);
            PutObstacle(pos, isRightStraight);
            yield return null;
        }
    }

    protected override Vector3 GetMaxPos(bool isRight, bool isShift = true) {
        return MyWorldPos + Vector3.up - MyTrans.right * myFloor.RoadLength * 0.5f * (isRight ? -1 : 1);
    }

    protected override void PutObstacle(Vector3 spawnPos, bool isRightLane) {
        float rand = Random.value;
        // Rolls twice. A freeParam3 of 0.2 gives a 20% dash car; otherwise the split is taxi 25%,
        // car 40%, bus 35%.
        if (rand < spawnDashCarThreshold) {
            SpawnObstacle(SpawnerType.DashCar, spawnPos, isRightLane, speedRate);
            return;
        }
        rand = Random.value;
        if (rand < 0.25f) {
            SpawnObstacle(SpawnerType.Taxi, spawnPos, isRightLane, speedRate);
            return;
        }
        if (rand < 0.65f) {
            SpawnObstacle(SpawnerType.Car, spawnPos, isRightLane, speedRate);
            return;
        }
        SpawnObstacle(SpawnerType.Bus, spawnPos, isRightLane, speedRate);
    }

    /// <summary>
    /// Empty override: a crash does nothing here, and the base crash handling is not run.
    /// </summary>
    public override void OnCrash() {

    }
}
