/*
 * Places the floor, then activates its side as a SideRoundabout with this floor's data; crashes
 * are forwarded to that side.
 */
using UnityEngine;
using UnityEngine.UI;

using Dralavel;

public class ThroughRoundabout : AirSpace
{
    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);

        (mySide as SideRoundabout).Activate(this, floorInfo);
    }

    public override void OnCrash() => mySide.OnCrash();
}
