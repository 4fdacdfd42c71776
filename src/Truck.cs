/*
 * Truck obstacle whose body comes from the environment's truck prefab, built before the base Awake
 * runs.
 */
using UnityEngine;
using Dralavel;

public class Truck : BaseCar
{
    protected override void Awake()
    {
        var prefab = EnvironmentManager.Instance.myEnvironment.TruckModel;
        UpdateModel(prefab);

        base.Awake();
    }
}
