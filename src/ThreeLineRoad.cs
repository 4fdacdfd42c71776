/*
 * Builds an angled road segment flanked by two side lanes. Place starts both side roads with a
 * 1.5–4 generator and strips their obstacles at the road's angle. MakeRoad derives the crossing
 * width, centre and end from the previous floor. It then rotates the road, places the turnaround
 * points, ground and side floor, and starts obstacle clearing. Last it calls PutFiller, which
 * builds a curved fan mesh and a flat strip to close the turn.
 */
using Dralavel;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ThreeLineRoad : BilliardsRoad
{
    [SerializeField]
    private SideSingleRoad leftRoad = default!;

    [SerializeField]
    private SideSingleRoad rightRoad = default!;

    private float lineDiff;

    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);

        leftRoad.Activate(this, () => Random.Range(1.5f, 4f));
        rightRoad.Activate(this, () => Random.Range(1.5f, 4f));
        leftRoad.RemoveObstacle(directAngle);
        rightRoad.RemoveObstacle(directAngle);
    }

    protected override void OnActivate()
    {
        base.OnActivate();
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        leftRoad.Deactivate();
        rightRoad.Deactivate();
    }

    protected override void MakeRoad()
    {
        // roadWidth / cos(90 − |angle|) equals roadWidth / sin|angle|, the length along the
        // previous floor that a road of this width crosses. At 90° it gives roadWidth; at 30° it
        // gives twice that.
        lineDiff = roadWidth / Mathf.Cos((90 - Mathf.Abs(directAngle)) * Mathf.Deg2Rad);

        Vector3 crossPrevFloorPos = EndPos + PrevFloor.Forward * lineDiff;
        Vector3 roadForward = Quaternion.Euler(0, directAngle, 0) * Vector3.forward;

        // The centre lies half a lane along the new road, pulled back along the previous floor by
        // half the width times cos of the angle.
        Vector3 middlePos = crossPrevFloorPos + roadForward * laneLength * 0.5f +
            -PrevFloor.Forward * Mathf.Sin((90 - Mathf.Abs(directAngle)) * Mathf.Deg2Rad) * roadWidth * 0.5f;

        MyWorldPos = middlePos + Vector3.up * 0.02f;
        EndPos = crossPrevFloorPos + roadForward * laneLength +
            -PrevFloor.Forward * Mathf.Sin((90 - Mathf.Abs(directAngle)) * Mathf.Deg2Rad) * roadWidth * 0.5f * 2 +
            PrevFloor.Forward * lineDiff;

        // Positions are computed before this rotation, from roadForward. PutFiller later reads
        // transform.forward, which is rotated by then.
        Rotate(Vector3.up * directAngle, Space.World);

        startTurnaroundPoint.transform.position = MyWorldPos - roadForward * (laneLength * 0.5f);
        startTurnaroundPoint.Activate(this, true);
        startTurnaroundPoint.SetExit(roadForward);

        endTurnaroundPoint.transform.position = MyWorldPos + roadForward * (laneLength * 0.5f);
        endTurnaroundPoint.Activate(this, false);

        SingletonMonoBehaviour<GroundManager>.Instance.PutGround(this, startTurnaroundPoint.transform.position, SideType.Ground);

        PutSideFloor(roadForward, EndPos);

        StartCoroutine(ClearObstacle(roadWidth, directAngle));

        PutFiller(PrevFloor.MyWorldPos, PrevFloor.Forward, roadForward, isRightStraight);
    }

    protected override void PutFiller(Vector3 prevFloorPos, Vector3 prevFloorForward, Vector3 forward, bool isClockwise)
    {
        // t maps the angle 0..90 to 0..1; backShiftRate goes from 1 at shallow angles down to 0.2 at
        // 90 degrees.
        var t = Mathf.Clamp01(Mathf.Abs(directAngle) / 90f);
        float backShiftRate = Mathf.Min((1.2f - t), 1);

        float firstDiff = roadWidth;

        // Unlike lineDiff, this uses the signed angle. A negative directAngle makes diffLight
        // negative and flips the direction of left.
        float diffLight = Mathf.Cos((90 - directAngle) * Mathf.Deg2Rad);

        var fanMakerTrans = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.FanMaker);
        var fanMaker = fanMakerTrans.GetComponent<FanMaker>();
        fanMakerTrans.transform.position = Vector3.zero;
        fanMaker.UpdateDirect(isClockwise);

        Vector3 left = forward * (firstDiff / diffLight) * (isClockwise ? -1 : 1);
        Vector3 right = Quaternion.Euler(0, 90 * (isClockwise ? -1 : 1), 0) * forward * roadWidth;

        Vector3 goalForward = transform.forward;

        Vector3 first = Vector3.zero;
        List<Vector3> points = new List<Vector3>() { left, left + prevFloorForward * roadWidth, right };

        int division = 20;

        List<MeshInfo> meshInfos = new List<MeshInfo>();

        var mat = SingletonMonoBehaviour<EnvironmentManager>.Instance.AdditionalLineMat;
        // Each of the 21 samples (0 to 20) gives a slice from the origin, the fan's apex, to the
        // curve point, centred halfway between them. The slice ends are swapped with the turn
        // direction.
        for (int i = 0; i <= division; i++)
        {
            var t2 = Mathf.Clamp01((float)i / division);

            var p = DralavelMath.CalcBezierPos(points, t2);

            MeshInfo info = new MeshInfo((Vector3.Lerp(p, first, 0.5f)));

            if (isClockwise)
            {
                info.SetMeshWidth(first, p);
            }
            else
            {
                info.SetMeshWidth(p, first);
            }

            if (i == division)
            {
                info.SetDirect(goalForward);
            }
            else if (0 < i)
            {
                // A slice's direction is set once the next point is known, pointing to it; the
                // last slice takes the road's forward.
                meshInfos[meshInfos.Count - 1].SetDirect((p - meshInfos[meshInfos.Count - 1].Pos).normalized);
            }


            meshInfos.Add(info);
        }

        fanMaker.MakeMesh(meshInfos, mat);

        // The ±45° vector of length half-width × √2 reaches the previous floor's front corner on
        // the turn side. It is then moved back 0.3 × backShiftRate (0.06 at 90°) and forward by
        // lineDiff.
        var fromBottomPos = prevFloorPos + Quaternion.Euler(0, 45 * (isClockwise ? 1 : -1), 0) * prevFloorForward * (roadWidth * 0.5f) * Mathf.Sqrt(2) +
            -prevFloorForward * 0.3f * backShiftRate +
            prevFloorForward * lineDiff;

        fanMakerTrans.transform.position = fromBottomPos + Vector3.up * 0.03f;

        meshMakerList.Add(fanMaker);

        var meshMakerTrans = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.MeshMaker);

        var meshMaker = meshMakerTrans.GetComponent<MeshMaker>();
        meshMakerTrans.transform.position = Vector3.zero;

        // Second mesh: a flat strip of two cross-sections, origin–left and the same pair shifted
        // lineDiff along the previous floor. It is placed lineDiff back, between the previous
        // floor and the fan.
        first = Vector3.zero;
        var third = left;
        var second = Vector3.zero + prevFloorForward * lineDiff;
        var forth = left + prevFloorForward * lineDiff;

        meshInfos.Clear();
        meshInfos.Add(new MeshInfo(Vector3.Lerp(first, third, 0.5f), prevFloorForward));
        meshInfos[meshInfos.Count - 1].SetMeshWidth(first, third);
        meshInfos.Add(new MeshInfo(Vector3.Lerp(second, forth, 0.5f), prevFloorForward));
        meshInfos[meshInfos.Count - 1].SetMeshWidth(second, forth);

        meshMaker.MakeMesh(meshInfos, mat);

        meshMakerTrans.transform.position =
            fromBottomPos + Vector3.up * 0.03f - prevFloorForward * lineDiff;

        meshMakerList.Add(meshMaker);
    }

    protected override MapObject[] GetObstaclesOnRoad()
    {
        Vector3 pos = MyWorldPos;
        // Box depth covers half the road width, half the z gap between the turnaround points, and
        // lineDiff. Each hit must carry a MapModel.
        float lengthZ = (roadWidth * 0.5f) + Mathf.Abs(endTurnaroundPoint.transform.position.z - startTurnaroundPoint.transform.position.z) * 0.5f + lineDiff;
        Vector3 size = new Vector3(roadLength, 3, lengthZ);

        int mask = LayerMask.GetMask("Obstacle");

        return ObjectSearcher.GetObject(ObjectSearcher.Form.Box, pos, size, mask).Select(n => n.GetComponent<MapModel>().MapObj).ToArray();
    }
}
