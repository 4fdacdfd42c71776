/*
 * Star-shaped junction side that runs several sub-roads together. Activation starts each one with
 * a fixed 2.5 s interval and a random direction. Deactivation and the first crash are passed on to
 * each of them.
 */
using UnityEngine;
using System.Collections.Generic;
using Dralavel;

public class SideAsteriskRoad : BaseSide {
    [SerializeField] List<SideSingleRoad> roadList;
    [SerializeField] Renderer cover;
    protected bool isCrash;

    void UpdateSideRoadColor() {
        cover.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
    }

    public override void Activate(BaseFloor floor, System.Func<float> spawnInterval) {
        isCrash = false;

        for (int n = 0; n < roadList.Count; n++) {
            roadList[n].Activate(floor, () => 2.5f);
            roadList[n].UpdateIsRightStraight(Random.value < 0.5f);
            // The road's yaw, truncated to whole degrees, is passed as the angle for clearing
            // obstacles.
            roadList[n].RemoveObstacle((int)roadList[n].transform.eulerAngles.y);
        }

        SingletonMonoBehaviour<GroundManager>.Instance.PutGround(floor, floor.EndPos, SideType.MapObjGround);
    }

    /// <summary>
    /// Only the sub-roads are deactivated; the base OnDeactivate is not called.
    /// </summary>
    protected override void OnDeactivate() {
        for (int n = 0; n < roadList.Count; n++) {
            roadList[n].Deactivate();
        }
    }

    public override void OnCrash() {
        if (isCrash) return;

        isCrash = true;

        for (int n = 0; n < roadList.Count; n++) {
            roadList[n].OnCrash();
        }
    }
}
