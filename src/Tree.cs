/*
 * Roadside tree map object holding several model variants, of which ShowTree shows exactly one. On
 * activation it turns to a random yaw. It deactivates itself when its trigger touches a floor or
 * the player's road.
 */
using System;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

public class Tree : MapObject {

    [SerializeField] Vector3 initScale = default;

    [SerializeField] List<MapModel> treeList = default;

    int currentNum;
    public Vector3 CurrentSize { get { return treeList[currentNum].ModelSize; } }

	protected override void Awake() {
		base.Awake();
	}

	protected override void OnActivate() {
		float deg = 0;
		// Picks one of five yaws, from 0 to 100 degrees in steps of 25.
		switch (UnityEngine.Random.Range(0, 5)) {
            case 0:
                deg = 0; break;
            case 1:   
                deg = 25;break;
            case 2:     
                deg = 50;break;
            case 3:     
                deg = 75;break;
            case 4:    
                deg = 100;break;
        }
        UpdateWorldRotation(Vector3.up * deg);
	}


    public void ShowTree(int num) {
        // Out-of-range numbers clamp to the first or last variant, so currentNum stays a valid
        // index for CurrentSize.
        num = Mathf.Clamp(num, 0, treeList.Count - 1);
        currentNum = num;
        for (int i = 0; i < treeList.Count; i++) {
            if (i == num) {
                treeList[i].Show();
            } else {
                treeList[i].Hide();
            }
        }
    }

    void OnTriggerEnter(Collider coll) {
        if (coll.CompareTag("Floor") || coll.CompareTag("PlayerRoad")) {
            Deactivate();
        }
    }
}
