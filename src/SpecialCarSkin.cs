/*
 * Car skin with a boost effect that plays on activation and reactivation and stops on
 * deactivation. Its idle loop also reads the player's speed rate every 0.25 seconds and passes
 * ChangeForce whether that rate is above 0.2. As a replica, it also moves every particle-system
 * child of the effect to the "UI Obj" layer and asks the effect to show its replica state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class SpecialCarSkin : CarSkin
{
    [SerializeField]
    private BoostEffect boostEffect = default;

    private List<Transform> particleTransList = default;

    public override void Reactivate()
    {
        base.Reactivate();
        boostEffect.PlayEffect();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        boostEffect.PlayEffect();
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        boostEffect.StopEffect();
    }

    protected override IEnumerator Idling()
    {
        var playerMover = (GameManager.Instance as ThisGameManager).Player.GetComponent<PlayerMover>();

        var baseScale = Vector3.one;
        var interval = new WaitForSeconds(0.25f);
        while (true)
        {
            ChangeScale(baseScale, baseScale + (Vector3.up * 0.04f), 0.3f, null);

            var rate = playerMover.CurrentSpeedRate;
            // A rate of 0.3 passes true and 0.2 passes false, since the test is strictly greater.
            boostEffect.ChangeForce(0.2f < rate);

            yield return interval;
        }
    }

    public override void BecomeReplica()
    {
        base.BecomeReplica();

        particleTransList = new List<Transform>();
        // Runs after base.BecomeReplica, so both the mesh renderers and the particles end up on
        // the UI layer.
        GetParticleChildren(boostEffect.gameObject, ref particleTransList);

        var arrCount = particleTransList.Count;
        for (int i = 0; i < arrCount; i++)
        {
            particleTransList[i].gameObject.layer = LayerMask.NameToLayer("UI Obj");
        }

        boostEffect.ShowReplica();
    }

    /// <summary>
    /// Depth-first collection of descendant Transforms that carry a ParticleSystem; the effect's
    /// root is never added.
    /// </summary>
    private void GetParticleChildren(GameObject obj, ref List<Transform> allChildren)
    {
        Transform childTrans = obj.GetComponentInChildren<Transform>();
        int childrenCount = childTrans.childCount;
        if (childrenCount == 0)
        {
            return;
        }

        foreach (Transform child in childTrans)
        {
            var particle = child.GetComponent<ParticleSystem>();
            if (particle != null)
            {
                allChildren.Add(child);
            }
            GetParticleChildren(child.gameObject, ref allChildren);
        }
    }
}
