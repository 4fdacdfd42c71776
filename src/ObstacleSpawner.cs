/*
 * Spawns traffic vehicles from pooled objects at this transform, facing its forward, for the floor
 * it is activated with. Activate starts a looping coroutine that waits 0.3 to 2 s, then spawns one
 * vehicle per interval until a crash is reported. Activate can also scatter one to three vehicles
 * ahead at the start. The vehicle type is drawn at random, with odds that change once the shown
 * level reaches 30.
 */
using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

public class ObstacleSpawner : MonoBehaviour {

    BaseFloor owner;
    float speedRate = 1.0f;
     float laneLength = 10f;

    Coroutine obstacleCor;

    int currentLevel;
    bool isCrash;

    void Awake() {
        // The level is read once on wake, so the odds in Spawn stay fixed for this spawner's
        // lifetime.
        currentLevel = SingletonMonoBehaviour<LevelManager>.Instance.ShownCurrentLevel;
    }

    public void Activate(BaseFloor owner, float speedRate, bool putFirstObstacle = true) {
        this.owner = owner;
        this.speedRate = speedRate;
        // The default gap between spawns is a new random 1.1 to 2.2 s on each loop.
        obstacleCor = StartCoroutine(SpawnObstacle(() => Random.Range(1.1f, 2.2f)));

        if (putFirstObstacle) StartCoroutine(PutFirstObstacle());
    }

    public void Activate(BaseFloor owner, float speedRate, System.Func<float> interval, bool putFirstObstacle = true) {
        this.owner = owner;
        this.speedRate = speedRate;
        obstacleCor = StartCoroutine(SpawnObstacle(interval));

        if (putFirstObstacle) StartCoroutine(PutFirstObstacle());
    }

    public void Deactivate() {
        if (obstacleCor != null) StopCoroutine(obstacleCor);
    }

    IEnumerator SpawnObstacle(System.Func<float> interval) {
        yield return new WaitForSeconds(Random.Range(0.3f, 2.0f));

        // The loop ends once isCrash is set; OnCrash also stops this coroutine directly.
        while(!isCrash) {
            Spawn(this.transform.position);
            yield return new WaitForSeconds(interval());
        }        
    }

    IEnumerator PutFirstObstacle() {
        // Waits three frames before placing, then places one vehicle per frame.
        for (int i = 0; i < 3; i++) yield return null;

        int max = Random.Range(1, 4);
        var pos = this.transform.position;

        for (int i = 0; i < max; i++) {
            // Each vehicle sits 8 to 20 units beyond the previous one, so three vehicles end 24 to
            // 60 units ahead.
            pos = pos + this.transform.forward * Random.Range(8f, 20f);
            Spawn(pos);
            yield return null;
        }
    }

    void Spawn(Vector3 spawnPos) {
        var ratio = Random.value;
        // Below level 30 the odds are taxi 30%, car 45%, bus 25%; from level 30 up they are taxi
        // 25%, car 40%, bus 35%.
        if (currentLevel < 30) {
            if (ratio < 0.3f) {
                Spawn(SpawnerType.Taxi, spawnPos);
            } else if (ratio < 0.75f) {
                Spawn(SpawnerType.Car, spawnPos);
            } else {
                Spawn(SpawnerType.Bus, spawnPos);
            }
        } else {
            if (ratio < 0.25f) {
                Spawn(SpawnerType.Taxi, spawnPos);
            } else if (ratio < 0.65f) {
                Spawn(SpawnerType.Car, spawnPos);
            } else {
                Spawn(SpawnerType.Bus, spawnPos);
            }
        }
    }

    void Spawn(SpawnerType type, Vector3 spawnPos) {
        var obj = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(type);
        var obs = obj.GetComponent<Obstacle>();
        obs.MoveWorldPos(spawnPos);
        obs.transform.forward = this.transform.forward;
        // Passes laneLength·3.3 = 33 as the distance argument, along with the owning floor and the
        // speed rate.
        obs.Init(owner, laneLength * 3.3f, speedRate);
    }

    public void OnCrash() {
        // Repeated calls do nothing after the first.
        if (isCrash) return;
        isCrash = true;

        if (obstacleCor != null) StopCoroutine(obstacleCor);
    }
}
