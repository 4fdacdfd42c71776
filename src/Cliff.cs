/*
 * Places a floor whose road and deep terrain take the environment's materials, then lays one
 * ground tile at the end position that the base placement sets.
 */
using UnityEngine;

using Dralavel;

public class Cliff : BaseFloor
{
    [SerializeField] private Renderer centerFloor;
    [SerializeField] private Renderer deepTerrian;

    protected override void Place(LevelTable.Floor floorInfo)
    {
        // Materials are set before base.Place runs.
        UpdateCenterColor();

        base.Place(floorInfo);
        SingletonMonoBehaviour<GroundManager>.Instance.PutGround(this, EndPos, SideType.Ground);
    }

    protected override void UpdateCenterColor()
    {
        centerFloor.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;

        deepTerrian.sharedMaterial =  SingletonMonoBehaviour<EnvironmentManager>.Instance.DeepGroundMat;
    }
}
