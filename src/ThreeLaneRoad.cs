/*
 * Adds three single-lane side roads to a BilliardsRoad floor, starting them after the base
 * placement and deactivating them with the floor.
 */
using UnityEngine;

public class ThreeLaneRoad : BilliardsRoad
{
    [SerializeField]
    SideSingleRoad leftRoad;
    [SerializeField]
    SideSingleRoad centerRoad;
    [SerializeField]
    SideSingleRoad rightRoad;

    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);

        // Each lane draws its own 1.8–4 s spawn interval once. The calls below remove obstacles
        // overlapping each lane along directAngle three frames later.
        leftRoad.Activate(this, () => Random.Range(1.8f, 4f));
        centerRoad.Activate(this, () => Random.Range(1.8f, 4f));
        rightRoad.Activate(this, () => Random.Range(1.8f, 4f));

        leftRoad.RemoveObstacle(directAngle);
        centerRoad.RemoveObstacle(directAngle);
        rightRoad.RemoveObstacle(directAngle);
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        leftRoad.Deactivate();
        centerRoad.Deactivate();
        rightRoad.Deactivate();
    }
}
