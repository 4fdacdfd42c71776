/*
 * Spawns fifteen coin images from the Spawner on the same object and sends each from this
 * element's anchored position to a random point within circleDistance, after which it deactivates.
 * Awake must run before PlayEffect so that the spawner reference is set.
 */
using UnityEngine;
using Dralavel;

[RequireComponent(typeof(Dralavel.Spawner))]
public class GetCoinEffect : uGUIParts
{

    protected Spawner spawner;

    protected override void Awake()
    {
        base.Awake();
        spawner = GetComponent<Spawner>();
    }

    protected float circleDistance = 250f;
    public void PlayEffect()
    {
        for (int i = 0; i < 15; i++)
        {
            var spawnObj = spawner.Spawn().GetComponent<ImageParts>();
            PlayAnimation(spawnObj, MyAnchoredPos);
        }
    }

    protected virtual void PlayAnimation(ImageParts target, Vector3 start)
    {
        Vector2 randomPos = Random.insideUnitCircle * circleDistance;
        Vector3 pos = start + new Vector3(randomPos.x, randomPos.y);
        target.transform.localScale = Vector3.one;
        target.Activate();
        // The inner call uses the same start and end point, so it acts as a 0.1 second hold before
        // Deactivate.
        target.MovePosition(start, pos, 0.5f, () =>
        {
            target.MovePosition(pos, pos, 0.1f, () =>
            {
                target.Deactivate();
            });
        });
    }
}
