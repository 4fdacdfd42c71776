/*
 * Plays a coin effect at a given Vector3 position while its TargetTracker child follows the
 * player, offset half a unit up. The callback given to Play stops tracking and deactivates the
 * object. The player link is set in Awake, so GameManager's player must exist by then.
 */
using UnityEngine;
using Dralavel;

public class CoinEffect : BaseEffect
{
    private TargetTracker targetTracker;

    protected override void Awake()
    {
        base.Awake();
        targetTracker = GetComponentInChildren<TargetTracker>();
        targetTracker.UpdateTarget((SingletonMonoBehaviour<GameManager>.Instance as ThisGameManager).Player.transform);
        targetTracker.UpdateBasePos(Vector3.up * 0.5f);
    }

    public override void PlayEffect<T>(T param)
    {
        Vector3 pos = (Vector3)(object)param;
        transform.position = pos;
        targetTracker.UpdateIsTrack(true);
        Play(
            () => { targetTracker.UpdateIsTrack(false); gameObject.SetActive(false); }
        );
    }
}
