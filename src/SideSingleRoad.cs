/*
 * Runs traffic down a single lane in one direction. Spawn points come from the lane's world
 * position, its Forward and a lane length read from the floor, and isRightStraight picks the end
 * vehicles start from and the way they face. SideRoad's activation, crash handling and clearing
 * are reused, but vehicles spawn at one end only and the road uses the player road material.
 */
using System.Collections;
using Dralavel;
using UnityEngine;

public class SideSingleRoad : SideRoad
{
    //isRightStraightがtrueの時は右側が直線
    protected bool isRightStraight;

    protected override void UpdateSideRoadColor()
    {
        if (sideFloor == null) return;
        sideFloor.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
    }

    public void UpdateIsRightStraight(bool isRight)
    {
        isRightStraight = isRight;
    }

    float laneLength;
    public override void Activate(BaseFloor floor, System.Func<float> spawnInterval)
    {
        // Read before base.Activate so laneLength is set before any coroutine started there
        // reaches GetMaxPos. The speedRate set after it replaces the base 0.7–1.4 range with 1–1.4
        // before the first spawn, which comes at least a frame later.
        laneLength = floor.MyFloorInfo.freeParam2;
        base.Activate(floor, spawnInterval);
        speedRate = Mathf.Lerp(1f, 1.4f, UnityEngine.Random.value);
    }

    protected override IEnumerator SpawnObstacle(System.Func<float> interval)
    {
        var duration = new WaitForSeconds(interval());
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f, 1.5f));

        // isCrash is checked after each wait, in addition to OnCrash stopping the coroutine.
        while (!isCrash)
        {
            Vector3 spawnPos = GetMaxPos(isRightStraight,false);
            PutObstacle(spawnPos, isRightStraight);
            yield return duration;
        }
    }

    protected override Vector3 GetMaxPos(bool isRight, bool isShift = true)
    {
        var pos = MyWorldPos + Vector3.up;
        // Example: laneLength 10 gives a start 15 units behind the lane position along Forward on
        // the left side, or 15 ahead on the right, one unit up.
        return pos - Forward * laneLength * 3 * .5f * (isRight ? -1 : 1);
    }

    protected override IEnumerator PutFirstObstacle()
    {
        //フレーム的に最初の時に呼び出されない
        yield return null;
        yield return null;
        yield return null;
        int max = UnityEngine.Random.Range(1, 4);
        Vector3 pos = GetMaxPos(isRightStraight,false);
        for (int i = 0; i < max; i++)
        {
            pos += Forward * UnityEngine.Random.Range(8f,20f);
            PutObstacle(pos, isRightStraight);
            yield return null;
        }
    }

    protected override void PutObstacle(Vector3 spawnPos, bool isRight)
    {
        float r = UnityEngine.Random.value;
        if(r < 0.25f)
        {
            SpawnObstacle(SpawnerType.Taxi, spawnPos, isRight, laneLength * 3.5f, speedRate);
        }
        else if (r < 0.65f)
        {
            SpawnObstacle(SpawnerType.Car, spawnPos, isRight, laneLength * 3.5f, speedRate);
        }
        else
        {
            SpawnObstacle(SpawnerType.Bus, spawnPos, isRight, laneLength * 3.5f, speedRate);
        }
    }

    void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRight, float distance, float speedRate = 1f)
    {
        var obstacle = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(type).GetComponent<Obstacle>();
        obstacle.MoveWorldPos(spawnPos);
        // Right-side vehicles face −Forward and left-side ones +Forward. Each gets a travel
        // distance of 3.5 lane lengths, for example 35 for a lane of 10.
        obstacle.transform.forward = Forward * (isRight ? -1 : 1);
        obstacle.Init(myFloor, distance, speedRate);
    }
}
