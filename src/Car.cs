/*
 * Traffic car that adds nothing to BaseCar beyond calling its Awake.
 */
using UnityEngine;

public class Car : BaseCar
{
    protected override void Awake()
    {
        base.Awake();
    }
}
