/*
 * Plain road whose side spawns obstacles every 1.5 to 4 s and receives the floor's crash.
 */
using UnityEngine;
using Dralavel;

public class Road : AirSpace {
    protected override void Place(LevelTable.Floor floorInfo) {
        base.Place(floorInfo);

        mySide.Activate(this, () => Random.Range(1.5f, 4f));
    }

    public override void OnCrash() {
        mySide.OnCrash();
    }
}
