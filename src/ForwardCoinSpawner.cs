/*
 * Lays maxPutCount coins in a straight line one unit above the floor, stepping 2.5 along the
 * floor's forward. The last coin is Big when putBigCoinOnLast is set.
 */
using UnityEngine;
using Dralavel;

public class ForwardCoinSpawner : CoinSpawner {
    protected override void PutCoin(BaseFloor myFloor) {
        var basePos = myFloor.MyWorldPos + Vector3.up;
        var forward = myFloor.Forward;
        float interval = 2.5f;

        var putPos = basePos;

        for (int i = 0; i < maxPutCount; i++) {
            Coin.Type type = Coin.Type.Normal;
            if (i + 1 == maxPutCount && putBigCoinOnLast) type = Coin.Type.Big;

            var obj = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.Coin);
            var coin = obj.GetComponent<Coin>();

            coin.transform.position = putPos;
            coin.Activate(this, type);

            // The step follows the floor's forward, so a sloped floor gives a sloped line.
            putPos = putPos + forward * interval;
        }
    }
}
