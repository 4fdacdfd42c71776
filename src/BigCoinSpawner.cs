/*
 * Lays a row of big coins along the same arc as the base coin spawner. The row is raised by a
 * serialized height offset and spaced twice as far apart. Unlike the base, every coin is Big
 * rather than only the last one.
 */
using Dralavel;
using UnityEngine;

public class BigCoinSpawner : CoinSpawner {

    [SerializeField] int diffHeight = default;

    protected override void PutCoin(BaseFloor myFloor) {
        // Overwrites the inherited 2.5 spacing on every call, giving a horizontal step of 5 along
        // the arc; with five coins, sum runs 0, 5, 10, 15, 20.
        coinInterval = 5.0f;

        // The start point is the floor position moved half the road width along its forward, then
        // lifted 1.2 plus diffHeight along the floor's up; for example, diffHeight 2 lifts it by
        // 3.2.
        Vector3 putPos = myFloor.MyWorldPos + myFloor.Forward * myFloor.RoadWidth * 0.5f + myFloor.transform.up * (1.2f + diffHeight);
        if (myFloor.MySpawnerType == SpawnerType.River) putPos += Vector3.up * 0.5f;

		Vector3 vec  = myFloor.Forward;
		Vector3 dir0 = vec;
		dir0.y = 0;
		float sum = 0;
        Vector3 dir = (vec + Vector3.forward).normalized;
        float deg = DralavelMath.VecToDeg(new Vector2(dir.z, dir.y));
		
        Vector3 horizontal = dir;
		horizontal.y = 0;

        float maxHeightHorizontalPos = GetMaxHeightHorizontalPos(v0, deg);

		Vector3 vec2  = (vec + Vector3.forward).normalized;
		float deg2 = DralavelMath.VecToDeg(new Vector2(vec2.z, vec2.y));  

		Vector3 horizontal2 = vec2;
		horizontal2.y = 0;

		float maxHeightHorizontalPos2 = GetMaxHeightHorizontalPos(v0, deg2);

        for (int i = 0; i < maxPutCount; i++) {
            Vector3 pos = Vector3.zero;
            if (sum < maxHeightHorizontalPos) {
                pos = DralavelMath.GetParabolaPos(v0, deg, sum, horizontal);
            } else {
                pos = DralavelMath.GetParabolaPos(v0, deg2, maxHeightHorizontalPos2 + sum - maxHeightHorizontalPos, horizontal2);
            }

            var obj = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.Coin);
            var coin = obj.GetComponent<Coin>();
            coin.transform.position = putPos + pos;
            // Always Big here; putBigCoinOnLast is not consulted.
            coin.Activate(this, Coin.Type.Big);

            sum = sum + coinInterval;
        }
        
    }
}
