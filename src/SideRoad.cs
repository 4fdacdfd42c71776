/*
 * Spawns traffic across one side road of a floor. On Activate it places zero to two obstacles
 * inward from each end, then a coroutine spawns at the left end and then the right end, repeating
 * at a fixed interval until a crash or deactivation. Spawn points come from GetMaxPos, built from
 * the floor's RoadLength, RoadWidth and SlopeAngle around the side floor's centre captured at
 * activation. PutObstacle picks a vehicle type by level, and SpawnObstacle places and turns it.
 * RemoveObstacle later deactivates obstacles overlapping a box around the road.
 */
using System;
using System.Collections;
using Dralavel;
using UnityEngine;

public class SideRoad : BaseSide
{
    [SerializeField] protected Renderer sideFloor;

    protected float speedRate;
    protected bool isCrash = false;
    protected BaseFloor myFloor;
    Vector3 centerPos;

    protected Coroutine obstacleCor;

    int currentLevel;
    protected virtual void UpdateSideRoadColor()
    {
        if (sideFloor == null) return;
        sideFloor.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.SideRoadMat;
    }

    public override void Activate(BaseFloor floor, Func<float> spawnInterval)
    {
        currentLevel = SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel;
        myFloor = floor;
        this.Activate();
        isCrash = false;
        // Random factor in 0.7–1.4 passed to every obstacle this road spawns; UpdateSpeedRate can
        // replace it later.
        this.speedRate = Mathf.Lerp(0.7f, 1.4f, UnityEngine.Random.value);
        obstacleCor = StartCoroutine(SpawnObstacle(spawnInterval));
        // Must be set before the first GetMaxPos. The spawn coroutine above reaches GetMaxPos only
        // after its first 0.3–2 s wait, and PutFirstObstacle starts after this line.
        centerPos = sideFloor.transform.position;
        StartCoroutine(PutFirstObstacle());
        UpdateSideRoadColor();
    }

    /// <summary>
    /// スポーンするオブスタクルののスピード係数更新
    /// </summary>
    public void UpdateSpeedRate(float rate)
    {
        speedRate = rate;
    }

    protected override void OnDeactivate()
    {
        if(obstacleCor != null) StopCoroutine(obstacleCor);
        base.OnDeactivate();
    }

    public void UpdateSpawnInterval(Func<float> interval)
    {
        if (obstacleCor != null) StopCoroutine(obstacleCor);
        obstacleCor = StartCoroutine(SpawnObstacle(interval));
    }

    protected virtual IEnumerator SpawnObstacle(Func<float> interval)
    {
        // The interval is sampled once per coroutine start, so every wait in the loop has the same
        // length until UpdateSpawnInterval restarts it.
        var duration = new WaitForSeconds(interval());
        yield return new WaitForSeconds(UnityEngine.Random.Range(0.3f, 2f));

        while (true)
        {
            Vector3 spawnPos = GetMaxPos(false);
            PutObstacle(spawnPos, false);
            yield return duration;

            spawnPos = GetMaxPos(true);
            PutObstacle(spawnPos, true);
            yield return duration;
        }
    }

    protected virtual IEnumerator PutFirstObstacle()
    {
        yield return null;
        bool isLeft = false;
        int max = UnityEngine.Random.Range(0, 3);
        Vector3 pos = GetMaxPos(false);
        for (int i = 0; i < max; i++)
        {
            // Walks inward from the left end by 7–20 units per obstacle; Random.Range(0, 3) gives
            // zero to two obstacles per side.
            pos.x += UnityEngine.Random.Range(7f, 20f);
            PutObstacle(pos, isLeft);
            yield return null;
        }
        isLeft = true;
        max = UnityEngine.Random.Range(0, 3);
        pos = GetMaxPos(true);
        for (int i = 0; i < max; i++)
        {
            pos.x -= UnityEngine.Random.Range(7f, 20f);
            PutObstacle(pos, isLeft);
            yield return null;
        }
    }

    protected virtual void PutObstacle(Vector3 spawnPos, bool isRightLane)
    {
        float r = UnityEngine.Random.value;
        // Below level 30 the odds are Taxi 30%, Car 45% and Bus 25%; from level 30 they are Taxi
        // 25%, Car 40% and Bus 35%. The level is the one read at Activate.
        if (currentLevel < 30)
        {
            if (r < 0.3f)
            {
                SpawnObstacle(SpawnerType.Taxi, spawnPos, isRightLane, speedRate);

            }
            else if (r < 0.75f)
            {
                SpawnObstacle(SpawnerType.Car, spawnPos, isRightLane, speedRate);
            }
            else
            {
                SpawnObstacle(SpawnerType.Bus, spawnPos, isRightLane, speedRate);
            }
        }
        else
        {
            if (r < 0.25f)
            {
                SpawnObstacle(SpawnerType.Taxi, spawnPos, isRightLane, speedRate);
            }
            else if (r < 0.65f)
            {
                SpawnObstacle(SpawnerType.Car, spawnPos, isRightLane, speedRate);
            }
            else
            {
                SpawnObstacle(SpawnerType.Bus, spawnPos, isRightLane, speedRate);
            }
        }
    }

    public override void OnCrash()
    {
        // Latched until the next Activate, so only the first crash stops spawning.
        if (isCrash) return;
        isCrash = true;
        if(obstacleCor != null)StopCoroutine(obstacleCor);
    }

    protected void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRightLane, float speedRate = 1f)
    {
        var obstacle = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(type).GetComponent<Obstacle>();
        var rotAngle = Vector3.up * 90f;
        // Left-end obstacles get rotation angle (0, 90, 0) and right-end ones (0, −90, 0).
        if (isRightLane) rotAngle *= -1f;
        obstacle.MoveWorldPos(spawnPos);
        obstacle.UpdateWorldRotation(rotAngle);
        obstacle.Init(myFloor, myFloor.RoadLength, speedRate);

        if (myFloor.MyFloorInfo.myGimmick != null) myFloor.MyFloorInfo.myGimmick.OnSpawnObstacle(obstacle);
    }

    protected virtual Vector3 GetMaxPos(bool isRight, bool isShift = true)
    {
        // Example with RoadLength 100, RoadWidth 4 and no slope: the right end is the centre +50
        // on X and, when shifted, 1 unit back; the left end is −50 on X and 1 unit forward. The
        // shift is tilted by SlopeAngle.
        var pos = centerPos + Vector3.up * 0.02f;
        if (isRight)
        {
            pos += Vector3.right * myFloor.RoadLength * .5f;
            if (isShift) pos += Quaternion.Euler(myFloor.SlopeAngle, 0f, 0f) * Vector3.back * myFloor.RoadWidth / 4f;
        }
        else
        {
            pos += Vector3.left * myFloor.RoadLength * .5f;
            if (isShift) pos += Quaternion.Euler(myFloor.SlopeAngle, 0f, 0f) * Vector3.forward * myFloor.RoadWidth / 4f;
        }
        return pos;
    }

    public void RemoveObstacle(int angle)
    {
        StartCoroutine(ClearObstacle(myFloor.RoadWidth, angle));
    }

    protected IEnumerator ClearObstacle(float width, int rotateAngle)
    {
        yield return null;
        yield return null;
        yield return null;

        // Waits three frames, then finds colliders on the Obstacle layer, triggers included. The
        // box has half extents width×0.6, 10 and 300 and is turned by rotateAngle about Y. Each
        // collider is expected to carry a MapModel.
        var list = Physics.OverlapBox(transform.position, new Vector3(width * .6f, 10f, 300f), Quaternion.Euler(Vector3.up * rotateAngle), LayerMask.GetMask("Obstacle"), QueryTriggerInteraction.Collide);
        if (list == null || list.Length == 0) yield break;
        int max = list.Length;
        for (int i = 0; i < max; i++)
        {
            list[i].GetComponent<MapModel>().MapObj.Deactivate();
        }
    }
}
