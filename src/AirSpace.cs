/*
 * Floor segment that, when placed, asks the ground manager for a side piece at its end position
 * and paints its center renderer with the player road material. A PutTrafficSignal request is
 * passed to that Place call unless an activation clears it first, and the side piece is
 * deactivated along with the floor.
 */
using UnityEngine;
using Dralavel;

public class AirSpace : BaseFloor
{
	[SerializeField]
	protected SideType sideType;
	bool putTrafficSignal;
	[SerializeField]
	protected Renderer centerFloor;
	protected BaseSide mySide;

	protected override void Awake(){
		base.Awake ();
	}

	protected override void OnActivate(){
		base.OnActivate ();
		putTrafficSignal = false;
	}

	protected override void OnDeactivate(){
		base.OnDeactivate ();
		if (mySide != null) {
			mySide.Deactivate ();
		}
	}

	protected override void Place(LevelTable.Floor floorInfo){
		base.Place (floorInfo);
		mySide = GroundManager.Instance.PutGround (this, EndPos, sideType, putTrafficSignal);
		UpdateCenterColor ();
	}

	protected override void UpdateCenterColor(){
		// Floors without a center renderer skip the recolor.
		if (centerFloor == null) {
			return;
		}
		centerFloor.sharedMaterial = EnvironmentManager.Instance.PlayerRoadMat;
	}

	public void PutTrafficSignal(){
		putTrafficSignal = true;
	}

	public void LowCenterFloorPos(){
		if (centerFloor.transform.localPosition.y != -0.24f) {
			Vector3 localPos = centerFloor.transform.localPosition;
			localPos.y = -0.26f;
			centerFloor.transform.localPosition = localPos;
		}
	}
}
