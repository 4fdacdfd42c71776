/*
 * Placement clears the crash flag and activates the side as a RailRoad; only the first crash after
 * that reaches the side, and SpawnTrain does nothing.
 */
using UnityEngine;
using Object = UnityEngine.Object;

using Dralavel;

public class TrainRoad : AirSpace, ITrainRoad
{
    bool isCrash;

    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);
        isCrash = false;

        (mySide as RailRoad).Activate(this);
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
    }

    public void SpawnTrain() {}

    public override void OnCrash()
    {
        if (isCrash) return;
        isCrash = true;

        mySide.OnCrash();
    }
}
