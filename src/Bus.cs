/*
 * Traffic bus that adds nothing to BaseCar beyond calling its Awake.
 */
using UnityEngine;

public class Bus : BaseCar
{
    protected override void Awake()
    {
        base.Awake();
    }
}
