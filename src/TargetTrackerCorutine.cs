using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps this object at basePos from a target, in a coroutine. When the target goes back to the
/// pool the owner is deactivated with it.
/// </summary>
public class TargetTrackerCorutine : MonoBehaviour
{
    private Transform target;
    private Vector3 basePos;
    private Coroutine trackCor;

    public void UpdateBasePos(Vector3 pos)
    {
        basePos = pos;
    }

    public void UpdateTarget(Transform newTarget)
    {
        target = newTarget;
    }

    public void StartTrack(MapObject owner)
    {
        StopTrack();
        trackCor = StartCoroutine(Track(owner));
    }

    public void StopTrack()
    {
        if (trackCor != null) StopCoroutine(trackCor);
        trackCor = null;
    }

    private IEnumerator Track(MapObject owner)
    {
        while (target != null && target.gameObject.activeInHierarchy)
        {
            transform.position = target.position + basePos;
            yield return null;
        }
        trackCor = null;
        owner.Deactivate();
    }
}
