/*
 * Places coins on the floor surface below a line of probe points that moves backward along world z
 * by 2 each step, raycasting down onto the Floor layer. It stops at the first probe that misses.
 * With putBigCoinOnLast, the first coin (not the last) is Big and raised one more unit.
 */
using UnityEngine;
using Dralavel;

public class RideCoinSpawner : CoinSpawner {

    protected override void PutCoin(BaseFloor myFloor) {
        var basePos = myFloor.MyWorldPos + Vector3.up;
        var forward = myFloor.Forward;
        float interval = 2f;

        var putPos = basePos;

        for (int i = 0; i < maxPutCount;i++) {
            var ray = new Ray(putPos + Vector3.up * 10f, Vector3.down);
            // The ray starts 10 units above the probe point and reaches 30 units down.
            if (!Physics.Raycast(ray, out RaycastHit hit, 30f, LayerMask.GetMask("Floor"))) break;

            Vector3 hitPos = hit.point;
            Vector3 normal = hit.transform.up;
            // Lifted 0.5 along the hit object's up rather than the surface normal.
            hitPos = hitPos + normal * 0.5f;

            Coin.Type type = Coin.Type.Normal;
            if (i == 0 && putBigCoinOnLast) type = Coin.Type.Big;

            var obj = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.Coin);
            var coin = obj.GetComponent<Coin>();
            
            coin.transform.position = hitPos + (type == Coin.Type.Big ? hit.transform.up : Vector3.zero);
            coin.Activate(this, type);
            putPos = putPos - Vector3.forward * interval;
        }
    }
}
