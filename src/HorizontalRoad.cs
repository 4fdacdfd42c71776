/*
 * An angled lane whose center strip is stretched to the lane length and whose joints are filled
 * with road-material curves instead of a thin line mesh. The outer edge of each fill curve starts
 * sideways from the previous floor and bulges outward by an amount that grows with the turn angle.
 */
using System.Collections.Generic;

using UnityEngine;

using Dralavel;

public class HorizontalRoad : BilliardsRoad
{
    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);

        Vector3 scale = centerFloor.transform.localScale;
        // Set after base.Place, so MakeRoad and its filler have already run with the unstretched
        // strip.
        scale.z = laneLength;
        centerFloor.transform.localScale = scale;
    }


    protected override void PutFiller(Vector3 prevFloorPos, Vector3 prevFloorForward, Vector3 forward, bool isClockwise)
    {
        float correctionRate = Mathf.Min(1.1f - Mathf.Clamp01(Mathf.Abs(directAngle) / 90f), 1);

        Vector3 roadScale = new Vector3(0.1f, 1, 0.1f);
        float correctionScale = Mathf.Cos((90 - directAngle) * Mathf.Deg2Rad);

        Transform meshMaker = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.MeshMaker);
        MeshMaker meshMakerComp = meshMaker.GetComponent<MeshMaker>();
        meshMaker.position = Vector3.zero;
        meshMakerComp.UpdateDirect(isClockwise);


        Vector3 orginalCurveShiftAngle = Quaternion.Euler(0, 90 * (isClockwise ? -1 : 1), 0) * forward;

        float correctionWidth = roadWidth;

        float correctionScale2 = 2.4f;
        // The outer curve starts one road width to the side of the previous direction and 2.4
        // back, and ends one road width to the side of the new direction and 2.4 ahead.
        Vector3 from = Quaternion.Euler(0, 90 * (isClockwise ? -1 : 1), 0) * prevFloorForward * roadWidth - prevFloorForward * correctionScale2;
        Vector3 to = Quaternion.Euler(0, 90 * (isClockwise ? -1 : 1), 0) * forward * roadWidth + forward * correctionScale2;

        Vector3 from2 = -prevFloorForward * correctionScale2;
        Vector3 to2 = forward * correctionScale2;

        Vector3 forward2 = Vector3.zero;

        Vector3 avrgBuf = Vector3.Lerp(from, from2, 0.5f);
        Vector3 avrgBuf2 = Vector3.Lerp(to, to2, 0.5f);

        // The bisector of the two directions with x mirrored; the middle control point, 40% of the
        // way from from to to, is pushed along it, by 1.5 road widths at 30 degrees.
        Vector3 newForward = (forward + prevFloorForward).normalized;
        newForward.x *= -1;

        // The bulge factor rises with the sine of the angle, from 1 when straight to 2 at 90 degrees.
        List<Vector3> p1 = new List<Vector3>{ from, Vector3.Lerp(from, to, 0.4f) + newForward * roadWidth * Mathf.Lerp(1, 2, Mathf.Sin(Mathf.Abs(directAngle) * Mathf.Deg2Rad)), to};
        List<Vector3> p2 = new List<Vector3>{ from2, forward2, to2};


        Vector3 floorForward = Forward;

        int wayIndex = 20;
        List<MeshInfo> meshInfoList = new List<MeshInfo>();
        for (int i = 0; i <= wayIndex; i++)
        {
            float interval = Mathf.Clamp01((float)i / wayIndex);
            Vector3 pos = DralavelMath.CalcBezierPos(p1, interval);
            Vector3 pos2 = DralavelMath.CalcBezierPos(p2, interval);


            Vector3 centerPos = Vector3.Lerp(pos2, pos, 0.5f);
            MeshInfo meshInfo = new MeshInfo(centerPos, isClockwise ? pos2 : pos, isClockwise ? pos : pos2);

            if (i == wayIndex) meshInfo.SetDirect(floorForward);

            if (0 < i) meshInfoList[meshInfoList.Count - 1].SetDirect((centerPos - meshInfoList[meshInfoList.Count - 1].Pos).normalized);
            meshInfoList.Add(meshInfo);
        }

        // Uses the road material and a zero offset where the base class passes 0.02.
        meshMakerComp.MakeMesh(meshInfoList, SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat, false, 0f);


        Vector3 spawnPos = prevFloorPos +
        Quaternion.Euler(0, 45 * (isClockwise ? 1 : -1), 0) * prevFloorForward * (roadWidth * 0.5f) * Mathf.Sqrt(2) +
        -prevFloorForward * 0.2f * correctionRate;

        meshMaker.position = spawnPos + Vector3.up * 0.03f;
        meshMakerList.Add(meshMakerComp);
    }
}
