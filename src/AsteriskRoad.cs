/*
 * Road that lowers the center floor of its previous floor after placement, and of its next floor
 * when linked, whenever that neighbor's line type is None or White; such neighbors must be
 * AirSpace.
 */
using static LevelTable;

public class AsteriskRoad : Road
{
	protected override void Place(Floor floorInfo){
		base.Place (floorInfo);
		LineType type = PrevFloor.MyFloorInfo.lineType;
		if (type == LineType.None || type == LineType.White) {
			((AirSpace)PrevFloor).LowCenterFloorPos ();
		}
	}

	public override void SetNextFloor (BaseFloor nextFloor)
	{
		base.SetNextFloor (nextFloor);
		LineType type = nextFloor.MyFloorInfo.lineType;
		if (type == LineType.None || type == LineType.White) {
			((AirSpace)nextFloor).LowCenterFloorPos ();
		}
	}
}
