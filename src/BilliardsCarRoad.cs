/*
 * Road that spawns moving traffic when its speed rate, read from freeParam3 at placement, is
 * positive. Activation starts a spawn loop at one end of the floor, on the isRightStraight lane,
 * that runs until a crash. It also places a one-time burst of one to three vehicles ahead of that
 * point. Deactivation stops the loop, and vehicle odds change from level 30 on.
 */
using UnityEngine;
using System.Collections;
using Dralavel;
using static LevelTable;

public class BilliardsCarRoad : BilliardsRoad
{
	/// <summary>
	/// Defaults to 1 but is overwritten by each Place, so zero or a negative value disables
	/// spawning.
	/// </summary>
	protected float speedRate = 1f;
	/// <summary>
	/// Read once in Awake.
	/// </summary>
	int currentLevel;
	protected Coroutine obstacleCor;

	protected override void Awake(){
		base.Awake ();
		currentLevel = LevelManager.Instance.ShownCurrentLevel;
	}

	protected override void Place(Floor floorInfo){
		base.Place (floorInfo);
		speedRate = floorInfo.freeParam3;
	}

	protected override void OnActivate(){
		base.OnActivate ();
		if (speedRate <= 0) {
			return;
		}
		obstacleCor = StartCoroutine (SpawnObstacle ());
		StartCoroutine (PutFirstObstacle ());
	}

	protected override void OnDeactivate(){
		if (obstacleCor != null) {
			StopCoroutine (obstacleCor);
		}
		base.OnDeactivate ();
	}

	protected IEnumerator SpawnObstacle()
	{
		// First vehicle after 0.3–1 s, then one every 1.1–2.2 s.
		yield return new WaitForSeconds (Random.Range (0.3f, 1f));
		while (isCrash == false) {
			Vector3 spawnPos = GetMaxPos (isRightStraight, false);
			PutObstacle (spawnPos, isRightStraight);
			yield return new WaitForSeconds (Random.Range (1.1f, 2.2f));
		}
	}

	protected IEnumerator PutFirstObstacle()
	{
		yield return null;
		yield return null;
		yield return null;
		if (speedRate <= 0) {
			yield break;
		}
		int max = Random.Range (1, 4);
		Vector3 spawnPos = GetMaxPos (isRightStraight, false);
		for (int i = 0; i < max; ++i) {
			// Each burst vehicle sits 8–20 units further along Forward than the previous one. For
			// example, steps of 10, 15 and 8 place vehicles at 10, 25 and 33.
			spawnPos += Forward * Random.Range (8f, 20f);
			PutObstacle (spawnPos, isRightStraight);
			yield return null;
		}
	}

	void PutObstacle(Vector3 spawnPos, bool isRight){
		float select = Random.value;
		// Below level 30 the odds are taxi 30%, car 45% and bus 25%; from level 30 they are taxi
		// 25%, car 40% and bus 35%. Every vehicle travels (laneLength + LengthBuffer) * 3.3.
		if (currentLevel < 30) {
			if (select < 0.3f) {
				SpawnObstacle (SpawnerType.Taxi, spawnPos, isRight, (laneLength + LengthBuffer) * 3.3f, speedRate);
			} else if (select < 0.75f) {
				SpawnObstacle (SpawnerType.Car, spawnPos, isRight, (laneLength + LengthBuffer) * 3.3f, speedRate);
			} else {
				SpawnObstacle (SpawnerType.Bus, spawnPos, isRight, (laneLength + LengthBuffer) * 3.3f, speedRate);
			}
		} else {
			if(select < 0.25f){
				SpawnObstacle (SpawnerType.Taxi, spawnPos, isRight, (laneLength + LengthBuffer) * 3.3f, speedRate);
			} else if (select < 0.65f) {
				SpawnObstacle (SpawnerType.Car, spawnPos, isRight, (laneLength + LengthBuffer) * 3.3f, speedRate);
			} else {
				SpawnObstacle (SpawnerType.Bus, spawnPos, isRight, (laneLength + LengthBuffer) * 3.3f, speedRate);
			}
		}
	}
}
