/*
 * Lays out one straight lane turned by an angle from the previous floor, and bridges each joint
 * with a generated curved strip mesh. Place reads the angle and length from the floor data and
 * calls MakeRoad, which positions the lane, its two turnaround points, ground tiles and the first
 * filler. SetNextFloor adds the second filler once the following floor exists. The turnaround
 * points then steer the player in UpdateForward and decide IsReached, and every filler mesh is
 * kept in meshMakerList so OnDeactivate can hide them together.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using Object = UnityEngine.Object;

using Dralavel;

public class BilliardsRoad : AirSpace
{
    [SerializeField, Range(-90, 90), ReadOnly] protected int directAngle = 30;
    [SerializeField, ReadOnly] protected int laneLength = 20;
    [SerializeField] private bool isApperCar;

    [SerializeField] protected TurnaroundPoint startTurnaroundPoint;
    [SerializeField] protected TurnaroundPoint endTurnaroundPoint;

    protected bool isRightStraight;
    protected int LengthBuffer { get; private set; }

    /// <summary>
    /// Set by the first OnCrash and cleared on each OnActivate, so later crashes are ignored until
    /// the floor is activated again.
    /// </summary>
    protected bool isCrash;
    
    protected List<MeshMaker> meshMakerList;


    protected override void Awake()
    {
        base.Awake();
        meshMakerList = new List<MeshMaker>();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        isCrash = false;
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        for (int i = 0; i < meshMakerList.Count; i++) meshMakerList[i].gameObject.SetActive(false);
        // Clearing leaves the list empty for the fillers of the next placement.
        meshMakerList.Clear();
    }

    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);

        directAngle = floorInfo.freeParam1;
        laneLength = floorInfo.freeParam2;

        // An angle of zero counts as a right turn.
        isRightStraight = 0 <= directAngle;

        // Extra length for short lanes, used by GetMaxPos: a laneLength of 12 gives 13, and any
        // length of 20 or more gives 0.
        LengthBuffer = laneLength < 20 ? 25 - laneLength : 0;
        MakeRoad();
    }

    protected virtual void MakeRoad()
    {
        // EndPos still holds the previous floor's end here; it is read before being overwritten
        // below.
        Vector3 startPos = EndPos;
        // Rotates world forward about Y by directAngle; 30 gives roughly (0.5, 0, 0.87), a lane
        // heading right of straight ahead.
        Vector3 forward = Quaternion.Euler(0, directAngle, 0) * Vector3.forward;

        Vector3 floorCenterPos = startPos + forward * laneLength * 0.5f;
        // Shifts back along the previous floor's direction by cos(directAngle) times half the road
        // width; with directAngle 30 and roadWidth 4 that is 0.866 × 2 ≈ 1.73.
        Vector3 buf = -PrevFloor.Forward * Mathf.Sin((90 - Mathf.Abs(directAngle)) * Mathf.Deg2Rad) * roadWidth * 0.5f;

        MyWorldPos = floorCenterPos + buf + Vector3.up * 0.02f;
        // The end moves back by twice the shift the center received.
        EndPos = startPos + forward * laneLength + buf * 2;

        transform.forward = forward;

        // The turnaround points sit half a lane length either side of the center; the start point
        // enters on the previous floor's heading and exits along the lane.
        startTurnaroundPoint.transform.position = MyWorldPos - forward * laneLength * 0.5f;
        startTurnaroundPoint.Activate(this, true);
        startTurnaroundPoint.SetEnter(PrevFloor.Forward);
        startTurnaroundPoint.SetExit(forward);

        endTurnaroundPoint.transform.position = MyWorldPos + forward * laneLength * 0.5f;
        // The end point's enter and exit directions are set later in SetNextFloor, once the next
        // floor is known.
        endTurnaroundPoint.Activate(this, false);


        SingletonMonoBehaviour<GroundManager>.Instance.PutGround(this, startTurnaroundPoint.transform.position, sideType);

        PutSideFloor(forward, EndPos);

        StartCoroutine(ClearObstacle(roadWidth, directAngle));

        // Only angles from −2 to 2 skip the filler.
        if(-3 < directAngle && directAngle < 3) return;
        PutFiller(PrevFloor.MyWorldPos, PrevFloor.Forward, forward, isRightStraight);
    }

    public override void SetNextFloor(BaseFloor nextFloor)
    {
        base.SetNextFloor(nextFloor);

        endTurnaroundPoint.SetEnter(Forward);
        endTurnaroundPoint.SetExit(nextFloor.transform.forward);

        if(-3 < directAngle && directAngle < 3) return;
        // The far-end filler reuses PutFiller with both directions reversed, working back from the
        // next floor toward this lane.
        PutFiller(NextFloor.MyWorldPos, -NextFloor.Forward, -Forward, isRightStraight);
    }

    protected virtual void PutFiller(Vector3 prevFloorPos, Vector3 prevFloorForward, Vector3 forward, bool isClockwise)
    {
        // Backward nudge scale for the final placement: 1 at 0 degrees (1.1 capped to 1), about
        // 0.77 at 30 and 0.1 at 90.
        float correctionRate = Mathf.Min(1.1f - Mathf.Clamp01(Mathf.Abs(directAngle) / 90f), 1);

        Vector3 roadScale = new Vector3(0.1f, 1, 0.1f);
        // Equals sin(directAngle); 0.5 at 30 degrees.
        float correctionScale = Mathf.Cos((90 - directAngle) * Mathf.Deg2Rad);

        Transform meshMaker = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.MeshMaker);
        MeshMaker meshMakerComp = meshMaker.GetComponent<MeshMaker>();
        meshMaker.position = Vector3.zero;
        meshMakerComp.UpdateDirect(isClockwise);


        Vector3 orginalCurveShiftAngle = Quaternion.Euler(0, 90 * (isClockwise ? -1 : 1), 0) * forward;

        float correctionWidth = roadWidth;

        float correctionScale2 = 2.4f;
        // Start of the outer curve. When isClockwise follows the angle's sign, as Place sets it
        // here, this lies behind along forward; with directAngle 30 and roadWidth 4 its length is
        // 4 / 0.5 × 0.98 = 7.84, growing quickly as the angle nears 3.
        Vector3 from = forward * (roadWidth / correctionScale) * (isClockwise ? -1 : 1) * 0.98f;
        // End of the outer curve: a right angle off forward at 0.98 road widths, pushed 2.4 along
        // forward.
        Vector3 to = Quaternion.Euler(0, 90 * (isClockwise ? -1 : 1), 0) * forward * 0.98f * roadWidth + forward * correctionScale2;

        Vector3 from2 = -prevFloorForward * correctionScale2;
        Vector3 to2 = forward * correctionScale2;

        Vector3 forward2 = Vector3.zero;

        Vector3 avrgBuf = Vector3.Lerp(from, from2, 0.5f);
        Vector3 avrgBuf2 = Vector3.Lerp(to, to2, 0.5f);

        // p1 traces the outer edge through a middle point one road width along the previous
        // direction; p2 traces the inner edge through the joint origin.
        List<Vector3> p1 = new List<Vector3>{ from,from + prevFloorForward * roadWidth, to};
        List<Vector3> p2 = new List<Vector3>{ from2, forward2, to2};


        Vector3 floorForward = Forward;

        int wayIndex = 20;
        List<MeshInfo> meshInfoList = new List<MeshInfo>();
        // Samples both curves at 21 evenly spaced parameters (0, 0.05, …, 1); isClockwise decides
        // which curve is passed as which side of each MeshInfo.
        for (int i = 0; i <= wayIndex; i++)
        {
            float interval = Mathf.Clamp01((float)i / wayIndex);
            Vector3 pos = DralavelMath.CalcBezierPos(p1, interval);
            Vector3 pos2 = DralavelMath.CalcBezierPos(p2, interval);

            Vector3 centerPos = Vector3.Lerp(pos2, pos, 0.5f);
            MeshInfo meshInfo = new MeshInfo(centerPos, isClockwise ? pos2 : pos, isClockwise ? pos : pos2);

            if (i == wayIndex) meshInfo.SetDirect(floorForward);

            // A point's direction is known only once the next point exists, so it is set on the
            // previous entry; the last point has no successor and takes the floor's forward
            // instead.
            if (0 < i) meshInfoList[meshInfoList.Count - 1].SetDirect((centerPos - meshInfoList[meshInfoList.Count - 1].Pos).normalized);
            meshInfoList.Add(meshInfo);

        }

        // The mesh is built around the origin, since its position was zeroed above, and only then
        // moved into place.
        meshMakerComp.MakeMesh(meshInfoList, SingletonMonoBehaviour<EnvironmentManager>.Instance.AdditionalLineMat, false, 0.02f);


        // Half the road width times √2, turned 45 degrees, reaches the corner half a width forward
        // and half a width sideways of the previous floor's position; that corner is then nudged
        // back by 0.2 × correctionRate.
        Vector3 spawnPos = prevFloorPos +
        Quaternion.Euler(0, 45 * (isClockwise ? 1 : -1), 0) * prevFloorForward * (roadWidth * 0.5f) * Mathf.Sqrt(2) +
        -prevFloorForward * 0.2f * correctionRate;

        meshMaker.position = spawnPos + Vector3.up * 0.03f;
        meshMakerList.Add(meshMakerComp);
    }

    public override Vector3 UpdateForward(float interval, Transform playerTrans)
    {
        // While the player is leaving a turnaround point, that point sets the heading; the start
        // point is checked first.
        if(startTurnaroundPoint.ExitPlayer) return startTurnaroundPoint.GetForward();
        if(endTurnaroundPoint.ExitPlayer) return endTurnaroundPoint.GetForward();

        // Otherwise the heading eases toward the lane's forward; Vector3.Lerp clamps, so an
        // interval of 1/3 or more snaps straight to it.
        return Vector3.Lerp(playerTrans.forward, transform.forward, interval * 3);
    }

    public override bool IsReached(Transform playerTrans)
        => endTurnaroundPoint.IsPassed;


    protected virtual void PutSideFloor(Vector3 forward, Vector3 endPos)
    {
        // Lanes at 85 degrees or steeper get no side tiles.
        if (Mathf.Abs(directAngle) >= 85) return;

        PutSideFloor(forward, startTurnaroundPoint.transform.position, endPos);
    }


    protected void PutSideFloor(Vector3 forward, Vector3 startPos, Vector3 endPos)
    {
        Vector3 pos = startPos;
        // Tiles run along world z until z reaches one road width past the end; the first goes one
        // step past startPos, which MakeRoad already covered.
        float endLength = endPos.z + roadWidth;

        float correctX = 0;
        // Sideways drift per step is tan(90 − |directAngle|) / roadWidth, signed by the lane's x
        // direction; at 30 degrees with roadWidth 4 it is 1.732 / 4 ≈ 0.43.
        if (0 < forward.x) correctX = Mathf.Tan((90 - Mathf.Abs(directAngle)) * Mathf.Deg2Rad) / roadWidth;
        else correctX = -(Mathf.Tan((90 - Mathf.Abs(directAngle)) * Mathf.Deg2Rad) / roadWidth);

        Vector3 vupdate = Vector3.forward * roadWidth + Vector3.right * correctX;

        // Near zero the tangent grows without bound (tan 88° ≈ 28.6), so angles from −2 to 2 step
        // straight along z.
        if (-2 <= directAngle && directAngle <= 2) vupdate = Vector3.forward * roadWidth;

        pos += vupdate;

        while (pos.z < endLength)
        {
            SingletonMonoBehaviour<GroundManager>.Instance.PutGround(this, pos, sideType);
            pos += vupdate;
        }
    }


    protected override Vector3 GetMaxPos(bool isRight, bool isShift = true)
        => MyWorldPos + Vector3.up * 0.02f - Forward * (laneLength + LengthBuffer) * 3f * 0.5f;

    protected override void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRight, float distance, float speedRate = 1f)
    {
        Obstacle spawnerComp = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(type).GetComponent<Obstacle>();

        spawnerComp.MoveWorldPos(spawnPos);
        spawnerComp.transform.forward = Forward;

        spawnerComp.Init(this, distance, speedRate);

        // The floor's gimmick, when present, gets each spawned obstacle.
        if (myFloorInfo.myGimmick != null) myFloorInfo.myGimmick.OnSpawnObstacle(spawnerComp);
    }

    protected override void UpdateCenterColor()
    {
        if (centerFloor == null) return;

        centerFloor.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
    }


    public override void OnCrash()
    {
        if (isCrash) return;
        isCrash = true;
    }

    protected override MapObject[] GetObstaclesOnRoad()
    {
        Vector3 searchPos = MyWorldPos;
        // Box depth is half the road width plus half the z distance between the two turnaround
        // points.
        float correctionZ = roadWidth * 0.5f + Mathf.Abs(endTurnaroundPoint.transform.position.z - startTurnaroundPoint.transform.position.z) * 0.5f;

        Vector3 searchSize = new Vector3(roadLength, 3, correctionZ);
        LayerMask obstacleMask = LayerMask.GetMask("Obstacle");

        // Each collider found on the Obstacle layer is expected to carry a MapModel, whose MapObj
        // is returned.
        return ObjectSearcher.GetObject(ObjectSearcher.Form.Box, searchPos, searchSize, obstacleMask)
        .Select(n => n.GetComponent<MapModel>().MapObj).ToArray();
    }

    public override void Passed()
    {
        // Passing turns the camera's approach mode on; Reached below turns it off.
        base.Passed();
        (SingletonMonoBehaviour<CameraProvider>.Instance.Tracker as TargetTrackingCamera).UpdateUseApproach(true);
    }

    public override void Reached(Transform pTrans)
    {
        base.Reached(pTrans);

        (SingletonMonoBehaviour<CameraProvider>.Instance.Tracker as TargetTrackingCamera).UpdateUseApproach(false);
    }
}
