/*
 * Coin burst that ignores the start argument. Each spawned image is reset to scale one, identity
 * rotation and local position zero, then moved from the origin to a random point within
 * circleDistance.
 */
using UnityEngine;
using Dralavel;

[RequireComponent(typeof(Spawner))]
public class GetCoinEffectOnWorld : GetCoinEffect
{

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void PlayAnimation(ImageParts target, Vector3 start)
    {
        Vector2 randomPos = Random.insideUnitCircle * circleDistance;
        // Unlike the base class, the offset is not added to start, so the target stays relative to
        // the origin.
        Vector3 pos = new Vector3(randomPos.x, randomPos.y);
        target.transform.localScale = Vector3.one;
        target.transform.localRotation = Quaternion.identity;
        target.transform.localPosition = Vector3.zero;
        target.Activate();
        target.MovePosition(Vector2.zero, pos, 0.5f, () =>
        {
            target.MovePosition(pos, pos, 0.1f, () =>
            {
                target.Deactivate();
            });
        });
    }
}
