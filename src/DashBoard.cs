/*
 * Ramp obstacle that retints its boards with the environment's tree and player-road materials on
 * Awake and reacts when the player enters its trigger. A hit from the side crashes the linked
 * obstacle and reports a collision to the player. A hit from the front crashes it too, but makes
 * the player jump, gives a speed boost and plays six vibration pulses.
 */
using UnityEngine;
using System.Collections.Generic;
using Dralavel;

public class DashBoard : MonoBehaviour
{
    public Obstacle myObstacle = default;

    [SerializeField]
    private List<Renderer> dashBoradList = default;

    private void Awake()
    {
        UpdateState();
    }

    private void UpdateState()
    {
        foreach (var t in dashBoradList)
        {
            // Each renderer needs at least two material slots: slot 0 gets the tree material and
            // slot 1 the road material.
            var mats = t.sharedMaterials;
            mats[0] = SingletonMonoBehaviour<EnvironmentManager>.Instance.TreeMat;
            mats[1] = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
            t.sharedMaterials = mats;
        }
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (!coll.CompareTag("Player"))
        {
            return;
        }

        var playerProvider = (GameManager.Instance as ThisGameManager).Player;
        // After the goal the ramp does nothing.
        if (playerProvider.MyState == ActorState.State.Goal)
        {
            return;
        }

        if (!IsFront(coll.transform.position))
        {
            myObstacle.Crash(coll.transform);
            playerProvider.OnCollideEnter(myObstacle.transform);
            return;
        }

        myObstacle.Crash(coll.transform);

        playerProvider.Jump();

        playerProvider.GetComponent<PlayerMover>().Axcel(15, playerProvider.transform.right * -52, 1);

        StartCoroutine(PlayVibration());
    }

    private bool IsFront(Vector3 pos)
    {
        Vector3 diff = pos - transform.position;

        // A side hit means more than 4 units off on x but within 4 on z. An offset of (5, 0, 2)
        // returns false, while (1, 0, 6) or (5, 0, 6) count as front.
        if (4f < Mathf.Abs(diff.x) && Mathf.Abs(diff.z) < 4f)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Six medium pulses 0.075 s apart, about 0.45 s in total.
    /// </summary>
    private System.Collections.IEnumerator PlayVibration()
    {
        for (int i = 0; i < 6; i++)
        {
            DralavelVibration.Instance.MediumVibrate();
            yield return new WaitForSeconds(0.075f);
        }
    }

}
