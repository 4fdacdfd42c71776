/*
 * Spins the listed tire transforms about their x axis in proportion to how far the car moved since
 * the previous frame. Activate caches the tire count and the starting position. Reactivate
 * restarts the loop without recounting, so tires added to the list after Activate do not spin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TireControl : BaseCarParts
{
    [SerializeField]
    private List<Transform> tireTransList = default;

    private int tireCount = default;
    private float rollSpeed = 80f;

    private Coroutine rollCor = default;

    /// <summary>
    /// Position from the last frame, reset on activation and reactivation so the first step doesn't
    /// see a jump.
    /// </summary>
    private Vector3 prevPos = default;

    public override void Activate()
    {
        if (rollCor != null)
        {
            StopCoroutine(rollCor);
        }
        rollCor = StartCoroutine(Roll());

        prevPos = transform.position;

        tireCount = tireTransList.Count;
    }

    public override void Deactivate()
    {
        if (rollCor != null)
        {
            StopCoroutine(rollCor);
        }
    }

    public override void Reactivate()
    {
        if (rollCor != null)
        {
            StopCoroutine(rollCor);
        }
        rollCor = StartCoroutine(Roll());

        prevPos = transform.position;
    }

    private IEnumerator Roll()
    {
        while (true)
        {
            yield return null;

            var currentPos = transform.position;
            var diffPos = currentPos - prevPos;
            var sqrDistance = diffPos.sqrMagnitude;
            prevPos = currentPos;

            // Squared distance over 0.5, clamped. Moving 0.5 units in a frame gives 0.25 / 0.5 =
            // 0.5 and 40° of spin; about 0.71 units or more gives the full 80°.
            var rate = Mathf.Clamp01(sqrDistance / 0.5f);

            for (int i = 0; i < tireCount; i++)
            {
                tireTransList[i].Rotate(Vector3.right * rollSpeed * rate);
            }

        }
    }
}
