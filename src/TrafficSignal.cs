/*
 * Roadside signal that builds its visible model from the environment's traffic-signal prefab in
 * Awake, after the base setup.
 */
using UnityEngine;
using Dralavel;

public class TrafficSignal : MapObject
{
    [SerializeField]
    private Vector3 initScale = default;

    protected override void Awake()
    {
        base.Awake();

        UpdateModel();
    }

    private void UpdateModel()
    {
        var prefab = EnvironmentManager.Instance.myEnvironment.TrafficSignalModel;
        var model = Instantiate(prefab);
        model.name = "Model";
        model.layer = LayerMask.NameToLayer("Obstacle");
        model.transform.SetParent(transform);
        model.transform.localScale = initScale;
        // The model gets a MapModel and a trigger box collider, so it reports overlaps without
        // blocking physics, and unlike BaseCar models it gets no "Obstacle" tag.
        model.AddComponent<MapModel>();
        model.AddComponent<BoxCollider>().isTrigger = true;
    }
}
