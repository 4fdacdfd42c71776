/*
 * Trigger that computes the player's heading through a U-turn. SetEnter and SetExit fix the entry
 * and exit points and directions. They must run before the player arrives, because entry measures
 * maxDistance to exitPoint. On entry, a start point also calls PlayerMover.SkipFloor. GetForward
 * blends the heading toward the exit, and leaving while Operational marks the point as passed.
 */
using UnityEngine;

public class TurnaroundPoint : MonoBehaviour {
    Collider myColl;
    BaseFloor myFloor;
    Transform playerTrans;

    Vector3 startPos;
    Vector3 startDirect;
    Vector3 exitPoint;
    Vector3 exitDirect;

    float maxDistance;
    bool isStart;
    float rate;

    public bool IsPassed { get; private set; }

    void Awake() {
        myColl = GetComponent<Collider>();
        myColl.isTrigger = true;
    }

    public void Activate(BaseFloor myFloor, bool isStart) {
        this.myFloor = myFloor;

        myColl.enabled = true;
        ExitPlayer = false;
        this.isStart = isStart;
        rate = 0f;
        IsPassed = false;
    }

    public bool ExitPlayer { get; private set; }

    void OnTriggerEnter(Collider coll) {
        if (!coll.CompareTag("Player")) return;

        ExitPlayer = true;
        var player = ((ThisGameManager)Dralavel.SingletonMonoBehaviour<Dralavel.GameManager>.Instance).Player;
        //ターンラウンド開始地点通過時はスキップ判定へ
        if (isStart) {
            player.GetComponent<PlayerMover>().SkipFloor(myFloor);
        }
        playerTrans = coll.transform;
        // In the Ignore state the start set by SetEnter is kept, and otherwise the player's
        // actual entry is used.
        if (player.MyState != Dralavel.ActorState.State.Ignore) {
            startPos = playerTrans.position;
            startDirect = playerTrans.forward;
        }
        maxDistance = (exitPoint - startPos).magnitude;
    }

    void OnTriggerExit(Collider coll) {
        if (!coll.CompareTag("Player")) return;
        if (((ThisGameManager)Dralavel.SingletonMonoBehaviour<Dralavel.GameManager>.Instance).Player.MyState != Dralavel.ActorState.State.Operational) return;

        ExitPlayer = false;
        IsPassed = true;
    }

    public void SetEnter(Vector3 direct) {
        // The entry point lies localScale.x along direct. y is zeroed only after that, so the
        // point keeps its height while the stored direction is flattened and not normalized.
        startPos = transform.position + transform.localScale.x * direct;
        direct.y = 0;
        startDirect = direct;
    }

    public void SetExit(Vector3 direct) {
        exitPoint = transform.position + transform.localScale.x * 0.7f * direct;
        direct.y = 0;
        exitDirect = direct;
    }

    public Vector3 GetForward() {
        Vector3 pos = playerTrans.position;
        float dist = (exitPoint - pos).magnitude;
        // rate climbs from 0 at entry to 1 at the exit, e.g. maxDistance 10 with 4 left gives 0.6.
        rate = 1f - Mathf.Clamp01(dist / maxDistance);
        Vector3 cameDirect = (exitPoint - pos).normalized;
        Vector3 playerFoward = Vector3.Lerp(playerTrans.forward, cameDirect, 0.6f);
        Vector3 pointForward = Vector3.Lerp(startDirect, exitDirect, rate);
        // 30% of the result is the current heading pulled 60% toward the exit, and 70% is the
        // entry-to-exit sweep. The result is not normalized, and playerTrans must be set by an
        // entry first.
        return Vector3.Lerp(playerFoward, pointForward, 0.7f);
    }
}
