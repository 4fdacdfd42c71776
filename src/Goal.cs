/*
 * Goal floor. On placement it scales its model to the road width and lifts itself slightly. When
 * it is hit while the player is Operational, it records progress, clears the level and turns off
 * the model's collision. It then starts a short run of paper effects along both road edges.
 */
using System.Collections;
using Dralavel;
using UnityEngine;

public class Goal : BaseFloor {
    MapModel mapModel;
    Spawner paperSpawner;

    protected override void Awake() {
        base.Awake();

        mapModel = GetComponentInChildren<MapModel>();
        paperSpawner = GetComponentInChildren<Spawner>();
    }

    protected override void Place(LevelTable.Floor floorInfo) {
        base.Place(floorInfo);

        Vector3 scale = Vector3.one;
        // Model scale follows the road width, e.g. a width of 20 gives x 2 and z 1.5.
        scale.x = roadWidth * 0.1f;
        scale.z = roadWidth * 0.075f;
        mapModel.UpdateScale(scale);

        MoveWorldPos(MyWorldPos + Vector3.up * 0.03f);
    }

    protected override void OnHittedEnter(Transform coll) {
        if (((ThisGameManager)SingletonMonoBehaviour<GameManager>.Instance).Player.MyState != ActorState.State.Operational) return;

        StageManager.Instance.UpdateCurrentProgress(FloorId);
        GameManager.Instance.LevelClear();
        mapModel.UpdateCollisionEnable(false);

        StartCoroutine(ShowPaper());
    }

    IEnumerator ShowPaper() {
        float halfWidth = roadWidth * 0.5f;

        // Makes three rows 6 units apart, each firing the left edge and then the right edge 0.1 s
        // apart, so six effects in all.
        for (int n = 0; n < 3; n++) {
            Vector3 pos = MyWorldPos;
            pos += Vector3.forward * n * 6f;

            pos += Vector3.left * halfWidth;
            paperSpawner.Spawn().GetComponent<BaseEffect>().PlayEffect(pos, BaseEffect.SortingLayerType.BackGround);

            yield return new WaitForSeconds(0.1f);

            pos += Vector3.right * roadWidth;
            paperSpawner.Spawn().GetComponent<BaseEffect>().PlayEffect(pos, BaseEffect.SortingLayerType.BackGround);

            yield return new WaitForSeconds(0.1f);
        }
    }
}
