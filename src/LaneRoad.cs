/*
 * Lane floor that keeps traffic moving along its Forward axis. OnActivate starts a loop that
 * spawns an obstacle at the lane's far end every 1.5 to 3 s while isCrash is false. It also starts
 * a one-off burst that seeds a few obstacles already on the road. PutObstacle picks the vehicle
 * type, and SpawnObstacle places it facing Forward with a travel distance tied to laneLength.
 */
using UnityEngine;
using System.Collections;
using Dralavel;

public class LaneRoad : BaseFloor {
    int laneLength;
    bool isRightStraight;
    protected bool isCrash;
    int currentLevel;
    Coroutine obstacleCor;

    /// <summary>
    /// Ignores both flags: the far end sits half of laneLength * 3 behind the centre, e.g.
    /// laneLength 10 puts it 15 units back, raised 0.02.
    /// </summary>
    protected override Vector3 GetMaxPos(bool isRight, bool isShift = true) {
        return MyWorldPos + Vector3.up * 0.02f - Forward * laneLength * 3f * 0.5f;
    }

    protected override void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRight, float distance, float speedRate = 1f) {
        var obstacle = ObjectPutter.Instance.PutObject(type).GetComponent<Obstacle>();

        obstacle.MoveWorldPos(spawnPos);
        //位置合わせ注意
        obstacle.transform.forward = Forward;
        obstacle.Init(this, distance, speedRate);
    }

    public void RemoveObstacle(int angle) {
        StartCoroutine(ClearObstacle(roadWidth, angle));
    }

    public void SetRoadLength(int length) {
        laneLength = length;
    }

    protected override void OnActivate() {
        base.OnActivate();

        obstacleCor = StartCoroutine(SpawnObstacle());
        // Only the loop's handle is stored, so OnDeactivate has only that coroutine to stop.
        StartCoroutine(PutFirstObstacle());
    }

    protected override void OnDeactivate() {
        if (obstacleCor != null) StopCoroutine(obstacleCor);

        base.OnDeactivate();
    }

    IEnumerator SpawnObstacle() {
        yield return new WaitForSeconds(Random.Range(0.3f, 1.5f));
        while (!isCrash) {
            Vector3 spawnPos = GetMaxPos(isRightStraight, false);
            PutObstacle(spawnPos, isRightStraight);
            yield return new WaitForSeconds(Random.Range(1.5f, 3f));
        }
    }

    IEnumerator PutFirstObstacle() {
        // Waits three frames before seeding, then places 1 to 3 obstacles, since integer
        // Random.Range excludes 4. Each is 8 to 20 units further forward, one per frame.
        yield return null;
        yield return null;
        yield return null;

        int max = Random.Range(1, 4);
        var pos = GetMaxPos(isRightStraight, false);

        for (int n = 0; n < max; n++) {
            pos += Forward * Random.Range(8f, 20f);
            PutObstacle(pos, isRightStraight);
            yield return null;
        }
    }

    void PutObstacle(Vector3 spawnPos, bool isRight) {
        float rand = Random.value;
        float speed = Random.Range(1f, 1.3f);

        // Below level 30 the odds are taxi 30%, car 45%, bus 25%; from 30 up they are taxi 25%,
        // car 40%, bus 35%. Travel distance laneLength * 3.3 slightly exceeds the 3 * laneLength
        // span, e.g. 33 against 30.
        if (currentLevel < 30) {
            if (rand < 0.3f) {
                SpawnObstacle(SpawnerType.Taxi, spawnPos, isRight, laneLength * 3.3f, speed);
                return;
            }
            if (rand < 0.75f) {
                SpawnObstacle(SpawnerType.Car, spawnPos, isRight, laneLength * 3.3f, speed);
                return;
            }
            SpawnObstacle(SpawnerType.Bus, spawnPos, isRight, laneLength * 3.3f, speed);
            return;
        }

        if (rand < 0.25f) {
            SpawnObstacle(SpawnerType.Taxi, spawnPos, isRight, laneLength * 3.3f, speed);
            return;
        }
        if (rand < 0.65f) {
            SpawnObstacle(SpawnerType.Car, spawnPos, isRight, laneLength * 3.3f, speed);
            return;
        }
        SpawnObstacle(SpawnerType.Bus, spawnPos, isRight, laneLength * 3.3f, speed);
    }
}
