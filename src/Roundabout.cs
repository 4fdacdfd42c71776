/*
 * Builds a roundabout laid straight along world z: an entry side road, a circle of the given
 * radius and an exit side road, with the player carried round on precomputed waypoints. Place sets
 * every position itself rather than calling base.Place, so MakeRoad and directAngle take no part.
 * Obstacle roads are turned by the start and end angles, and a pooled spawner feeds obstacles onto
 * the circle. Reached hands the waypoints to the player's mover and clears its kinematic flag, and
 * Passed restores it, so the two must run in that order.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Object = UnityEngine.Object;

using Dralavel;

public class Roundabout : BilliardsRoad
{
    [SerializeField] private float radius = 25;
    private float sideRoadLength = 7;

    int startAngle;
    int endAngle;

    [SerializeField] private Renderer startObstacleRoad;
    [SerializeField] private Renderer endObstacleRoad;

    [SerializeField] private Renderer startPlayerRoad;
    [SerializeField] private Renderer endPlayerRoad;
    [SerializeField] private Transform roundPart;

    [SerializeField] private bool isDebugView;

    [SerializeField] private ObstacleTurnaroundPoint startObstacleTurnaroundPoint;
    [SerializeField] private ObstacleTurnaroundPoint endObstacleTurnaroundPoint;

    private Vector3[] wayPoints;

    private PlayerMover playerMover;
    private ObstacleSpawner obstacleSpawner;

    [SerializeField] private Transform obstaclePosTrans;

    protected override void Place(LevelTable.Floor floorInfo)
    {
        startAngle = floorInfo.freeParam1;
        endAngle = floorInfo.freeParam2;

        float obstacleRate = floorInfo.freeParam3;


        float halfRoad = roadWidth / 2;

        Vector3 newWorldPos = Vector3.zero;

        // The first floor has no previous one and starts three road widths back; the waypoints
        // start from where the previous floor ends, or would end.
        if(PrevFloor == null) newWorldPos = Vector3.back * roadWidth * 3;
        else newWorldPos = PrevFloor.EndPos + Vector3.forward * halfRoad;
        Vector3 prevEndPos = newWorldPos - Vector3.forward * halfRoad;

        newWorldPos.z += sideRoadLength;

        MoveWorldPos(newWorldPos);

        startTurnaroundPoint.transform.position = newWorldPos;
        startTurnaroundPoint.Activate(this, true);

        // With a previous end at z 0, roadWidth 4, radius 25 and side roads of 7: start point at
        // 9, circle center at 34, end point at 59 and EndPos at 64.5.
        newWorldPos.z += radius;
        centerFloor.transform.position = newWorldPos;
        roundPart.position = newWorldPos;

        // Tilts the whole floor about x once its pieces are positioned.
        UpdateLocalRotation(Vector3.right * slopeAngle);

        newWorldPos.z += radius;
        endTurnaroundPoint.transform.position = newWorldPos;
        endTurnaroundPoint.Activate(this, false);

        newWorldPos.z += sideRoadLength;

        newWorldPos += Vector3.back * 1.5f;
        EndPos = newWorldPos;


        // Player route starts six units past the previous end and runs half the circle, 0 to 180
        // degrees, 0.1 inside the radius.
        wayPoints = GetWayPoints(prevEndPos + Vector3.forward * (sideRoadLength - 1), 0, 180, -0.1f);

        startObstacleRoad.transform.localRotation = Quaternion.Euler(Vector3.up * startAngle);
        endObstacleRoad.transform.localRotation = Quaternion.Euler(Vector3.up * endAngle);


        Transform newObstacleSpawner = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.ObstacleSpawner);
        newObstacleSpawner.SetPositionAndRotation(obstaclePosTrans.position, obstaclePosTrans.rotation);

        obstacleSpawner = newObstacleSpawner.GetComponent<ObstacleSpawner>();
        // freeParam3 goes to the spawner as its rate, along with a delegate returning a random
        // value between 1 and 3.
        obstacleSpawner.Activate(this, obstacleRate, () => Random.Range(1f, 3f), false);


        // Obstacle paths run outside the player's circle, from startAngle + 180 at radius + 2 to
        // endAngle + 180, 0.5 beyond the radius.
        startObstacleTurnaroundPoint.transform.position = GetRoundPoint(startAngle + 180, radius + 2);
        Vector3[] startObstacleWayPoints = GetWayPoints(GetRoundPoint(startAngle + 180, radius + 2), startAngle + 180, endAngle + 180, 0.5f);
        startObstacleTurnaroundPoint.Init(startObstacleWayPoints);

        // Only positioned; the end point gets no waypoints.
        endObstacleTurnaroundPoint.transform.position = GetRoundPoint(endAngle + 180, radius + 7);


        // Side tiles start one side-road length before the entry point and run to EndPos.
        PutSideFloor(Forward, startTurnaroundPoint.transform.position - Vector3.forward * sideRoadLength, EndPos);

        UpdateCenterColor();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
    }

    protected override void OnDeactivate()
    {
        obstacleSpawner.Deactivate();
        base.OnDeactivate();
    }


    private Vector3[] GetWayPoints(Vector3 startPos, float from, float to, float radiusDiff)
    {
        List<Vector3> wayPointList = new List<Vector3>();

        // Wraps so the sweep always increases: 270 to 90 becomes 270 to 450.
        if (to < from) to += 360;

        // Number of 15-degree steps minus one; for 0 to 180 it is 11, giving 17 points: start, a
        // blend point, 11 circle points from 15 to 165 degrees, a blend point and three exit
        // points at radius +2, +5 and +10.
        int indexNum = (int)(Mathf.Abs(from - to) / 15f) - 1;

        wayPointList.Add(startPos);

        Vector3 roundPoint = GetRoundPoint(from + 15, radius);

        wayPointList.Add(Vector3.Slerp(startPos, roundPoint, 0.5f));

        wayPointList.Add(roundPoint);

        // For sweeps of 30 degrees or less the loop is skipped and the exit blends from the
        // 15-degree point.
        for (int i = 1; i < indexNum; i++)
        {
            float angle = from + (i + 1) * 15;

            roundPoint = GetRoundPoint(angle, radius + radiusDiff);
            wayPointList.Add(roundPoint);
        }

        Vector3 exitPoint = GetRoundPoint(to, radius + 2);
        wayPointList.Add(Vector3.Slerp(roundPoint, exitPoint, 0.5f));
        wayPointList.Add(exitPoint);
        wayPointList.Add(GetRoundPoint(to, radius + 5));
        wayPointList.Add(GetRoundPoint(to, radius + 10));

        return wayPointList.ToArray();
    }

    private Vector3 GetRoundPoint(float angle, float radius)
    {
        // Angle 0 lies straight behind the center (−z), 90 on its −x side and 180 straight ahead,
        // so growing angles run clockwise seen from above.
        angle = (-angle - 90) * Mathf.Deg2Rad;
        return centerFloor.transform.position + radius * new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));
    }

    public override Vector3 UpdateForward(float interval, Transform playerTrans)
    {
        // Always world forward, wherever the player is.
        return Vector3.forward;
    }

    /// <summary>
    /// Empty, so the base SetNextFloor builds no filler for this floor.
    /// </summary>
    protected override void PutFiller(Vector3 prevFloorPos, Vector3 prevFloorForward, Vector3 forward, bool isClockwise)
    {
    }


    public override void Reached(Transform cTrans)
    {
        playerMover = (SingletonMonoBehaviour<GameManager>.Instance as ThisGameManager).Player.GetComponent<PlayerMover>();
        playerMover.IsKinematic = false;
        // playerMover is cached here for Passed to use.
        playerMover.WayPointMover.Init(wayPoints);

        base.Reached(cTrans);
    }

    public override void Passed()
    {
        playerMover.IsKinematic = true;

        base.Passed();
    }

    public override void OnCrash()
    {
        if (isCrash) return;
        isCrash = true;

        // Only the first crash reaches the spawner.
        obstacleSpawner.OnCrash();
    }


    protected override void UpdateCenterColor()
    {
        // The base sets the center only when present; the assignments below cover it as well.
        base.UpdateCenterColor();

        startObstacleRoad.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
        endObstacleRoad.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;

        startPlayerRoad.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
        endPlayerRoad.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
        centerFloor.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
    }
}
