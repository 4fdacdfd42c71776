/*
 * Base coin gimmick: on Prepare it resets the pickup count and lays maxPutCount coins along a
 * projectile arc that starts over the floor, optionally making the last coin Big. Each coin
 * reports back through OnCollect, and when the count reaches maxPutCount the player's praise
 * effect can fire. Subclasses replace only PutCoin to change the layout.
 */
using Dralavel;
using UnityEngine;

public class CoinSpawner : BaseGimmick {

    [SerializeField] protected int maxPutCount = 5;
    [SerializeField] protected bool hasPraise;
    [SerializeField] protected bool putBigCoinOnLast;
    /// <summary>
    /// v0 is the launch speed used by the arc formulas; coinInterval is the horizontal step between
    /// consecutive coins.
    /// </summary>
    protected float v0 = 20;
    protected float coinInterval = 2.5f;
    protected int collectCount;

	public override void Prepare(BaseFloor myFloor) {
        collectCount = 0;
        PutCoin(myFloor);
    }

    protected virtual void PutCoin(BaseFloor myFloor) {
        Vector3 putPos = myFloor.MyWorldPos + myFloor.Forward * myFloor.RoadWidth * 0.5f + myFloor.transform.up * 1.2f;
        if (myFloor.MySpawnerType == SpawnerType.River) putPos += Vector3.up * 0.5f;

		Vector3 vec  = myFloor.Forward;
		Vector3 dir0 = vec;
		dir0.y = 0;
		float sum = 0;
        // Adding world forward to the floor forward and normalizing gives the launch direction;
        // its angle in the z-y plane becomes the launch angle deg.
        Vector3 dir = (vec + Vector3.forward).normalized;
        float deg = DralavelMath.VecToDeg(new Vector2(dir.z, dir.y));
		
        Vector3 horizontal = dir;
		horizontal.y = 0;

        // Half the projectile range v0²·sin(2·deg)/g, which is the horizontal distance to the
        // arc's apex; for example, v0 20, deg 45 and g 9.81 give 400/9.81·0.5 ≈ 20.4.
        float maxHeightHorizontalPos = GetMaxHeightHorizontalPos(v0, deg);

		Vector3 vec2  = (vec + Vector3.forward).normalized;
		float deg2 = DralavelMath.VecToDeg(new Vector2(vec2.z, vec2.y));  

		Vector3 horizontal2 = vec2;
		horizontal2.y = 0;

		float maxHeightHorizontalPos2 = GetMaxHeightHorizontalPos(v0, deg2);

        for (int i = 0; i < maxPutCount; i++) {
            Vector3 pos = Vector3.zero;
            // Coins before the apex use the first arc. Later coins continue on the second arc,
            // where the distance past the apex is measured from that arc's own apex.
            if (sum < maxHeightHorizontalPos) {
                pos = DralavelMath.GetParabolaPos(v0, deg, sum, horizontal);
            } else {
                pos = DralavelMath.GetParabolaPos(v0, deg2, maxHeightHorizontalPos2 + sum - maxHeightHorizontalPos, horizontal2);
            }

            var obj = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.Coin);
            var coin = obj.GetComponent<Coin>();
            coin.transform.position = putPos + pos;
            Coin.Type type = Coin.Type.Normal;
            // Only the final coin can be Big, and only when putBigCoinOnLast is set.
            if (i + 1 == maxPutCount && putBigCoinOnLast) type = Coin.Type.Big;
            coin.Activate(this, type);

            sum = sum + coinInterval;
        }
    }

    protected float GetMaxHeightHorizontalPos(float v0, float deg) {
        return v0 * v0 * Mathf.Sin(2 * Mathf.Deg2Rad * deg) / Mathf.Abs(Physics.gravity.y) * 0.5f;
    }

    public void OnCollect() {
        collectCount += 1;

        // This is an equality check, so praise fires once, when the last of the maxPutCount coins
        // is collected; collectCount is reset only by Prepare.
        if (collectCount == maxPutCount) {
            if (hasPraise) ((ThisGameManager)GameManager.Instance).Player.GetComponent<PlayerEffect>().OnPraise();
        }
    }
}
