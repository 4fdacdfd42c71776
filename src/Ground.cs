/*
 * Side ground that reports a wall crash to an Operational Player-tagged body colliding with it,
 * then stops camera tracking.
 */
using UnityEngine;
using Dralavel;

public class Ground : BaseSide {
    void OnCollisionEnter(Collision coll) {
        Debug.Log("coll:" + coll.transform.name);
        if (!coll.transform.CompareTag("Player")) return;

        if (coll.transform.GetComponent<PlayerProvider>().MyState != ActorState.State.Operational) return;
        coll.transform.GetComponent<PlayerProvider>().OnCrashedWall();

        SingletonMonoBehaviour<CameraProvider>.Instance.UpdateIsTracking(false);
    }
}
