/*
 * Car road whose placement stretches the center floor to the lane length for nearly straight
 * bridges (angle strictly between -5 and 5) without a positive freeParam3, and whose activation
 * spawns obstacles only at a positive speed rate.
 */
using UnityEngine;
using Dralavel;

public class BaseBridge : BilliardsCarRoad
{
	protected override void Place(LevelTable.Floor floorInfo){
		base.Place(floorInfo);
		if(-5 < directAngle && directAngle < 5 && floorInfo.freeParam3 <=0){
			Vector3 localScale = centerFloor.transform.localScale;
			localScale.z = laneLength;
			centerFloor.transform.localScale = localScale;
		}
		if(speedRate <= 0){
			StopCoroutine (obstacleCor);
		}
	}

	protected override void OnActivate(){
		if (speedRate <= 0) {
			return;
		}
		obstacleCor = StartCoroutine (SpawnObstacle ());
	}
}
