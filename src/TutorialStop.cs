/*
 * Tutorial road that starts with dense, fast side traffic. OnRelease marks it released, removes
 * nearby obstacles that lie outside the camera view and slows spawning to 3.5 to 5 s.
 */
using UnityEngine;
using Dralavel;
using System.Linq;

public class TutorialStop : Road {
    public bool IsReleased { get; set; }

    protected override void Awake() {
        base.Awake();

        IsReleased = false;
    }

    public void OnRelease() {
        IsReleased = true;
        var mapList = ObjectSearcher.GetObject(ObjectSearcher.Form.Box, MyWorldPos, new Vector3(roadLength * 1.2f, 5f, roadWidth), LayerMask.GetMask("Obstacle"))
            .Select(n => n.GetComponent<MapModel>().MapObj).ToList();
        for (int n = 0; n < mapList.Count; n++) {
            Vector3 screenPos = Camera.main.WorldToViewportPoint(mapList[n].MyWorldPos);
            // A viewport x below -0.1 or above 1.1 means off screen with a 10% margin.
            if (screenPos.x < -0.1f || 1.1f < screenPos.x) {
                mapList[n].Deactivate();
            }
        }
        ((SideRoad)mySide).UpdateSpawnInterval(() => Random.Range(3.5f, 5.0f));
    }

    protected override void Place(LevelTable.Floor floorInfo) {
        base.Place(floorInfo);

        ((SideRoad)mySide).UpdateSpeedRate(1.5f);
        ((SideRoad)mySide).UpdateSpawnInterval(() => Random.Range(0.5f, 0.8f));
    }

    protected override void OnActivate() {
        // Multiplies the length by 0.8 on every activation, e.g. 50 becomes 40; base OnActivate is
        // not run.
        roadLength *= 0.8f;
    }
}
