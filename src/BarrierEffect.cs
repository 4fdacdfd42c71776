/*
 * Places a trigger barrier at a given Vector3 position, plays its effect and enables the collider
 * for twenty seconds. Colliders tagged Obstacle that enter it are told of the crash, with the
 * barrier's position. Awake leaves the barrier stopped and its collider disabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

[RequireComponent(typeof(Collider))]
public class BarrierEffect : BaseEffect
{
    private Collider myColl;
    private Coroutine cor = null;

    protected override void Awake()
    {
        base.Awake();
        myColl = GetComponent<Collider>();
        myColl.enabled = false;
        Stop();
    }

    public override void PlayEffect<T>(T param)
    {
        Vector3 pos = (Vector3)(object)param;
        transform.position = pos;
        Play();
        myColl.enabled = true;
        // Stopping the running timer first means a repeat call keeps the barrier up a full twenty
        // seconds from now.
        if (cor != null) StopCoroutine(cor);
        cor = StartCoroutine(Show());
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (!coll.CompareTag("Obstacle")) return;
        (coll.GetComponent<MapModel>().MapObj as Obstacle).OnCrashBarrier(transform.position);
    }

    private IEnumerator Show()
    {
        yield return new WaitForSeconds(20f);
        Stop();
        myColl.enabled = false;
    }
}
