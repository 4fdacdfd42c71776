/*
 * Puts a short trail of coins behind each spawned obstacle and makes them follow it, instead of
 * laying coins on Prepare. Prepare only stores the floor, so the base coin layout and the pickup
 * count reset are skipped.
 */
using Dralavel;
using UnityEngine;

public class TwoCoinSpawner : CoinSpawner {

    float interval = 1.7f;

    BaseFloor floor;

    public override void Prepare(BaseFloor myFloor) {
        floor = myFloor;
    }

    public override void OnSpawnObstacle(Obstacle obs) {
        float rate = Random.value;
        int count = 0;
        // Coin count odds are 0 coins 20%, 1 coin 30%, 2 coins 30%, 3 coins 20%.
        if (rate < 0.2f) {
            count = 0;
        } else if (rate < 0.5f) {
            count = 1; 
        } else if (rate < 0.8f) {
            count = 2;
        } else {
            count = 3;
        }

        Coin.Type type = Coin.Type.Normal;

        Vector3 pos = obs.MyWorldPos;
        var v = obs.transform.forward * interval;
        for (int i = 0; i < count; i++) {

            var obj = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.Coin);
            var coin = obj.GetComponent<Coin>();

            coin.transform.position = pos + (-v);
            // Only the first coin can be Big, with a 20% chance. It floats 1.0 up and is shifted
            // 0.2 sideways against the obstacle's x direction, and it gets no tracking when
            // forward.x is exactly 0.
            if (i == 0 && Random.value < 0.2f) {
                coin.Activate(this, Coin.Type.Big);

                float forwardX = obs.transform.forward.x;
                if (0 < forwardX) {
                    coin.StartTrack(obs, -v * (i+1) + Vector3.up * 1.0f - obs.transform.right * 0.2f);
                } else if (forwardX < 0) {
                    coin.StartTrack(obs, -v * (i+1) + Vector3.up * 1.0f + obs.transform.right * 0.2f);
                } 
            } else {
                coin.Activate(this, type);
                // The offset for coin i is (i+1) intervals behind the obstacle, for example 1.7
                // and 3.4 units for the first two, plus 0.5 up.
                coin.StartTrack(obs, -v * (i+1) + Vector3.up * 0.5f);
            }

            pos = pos - v;

        }
    }
}
