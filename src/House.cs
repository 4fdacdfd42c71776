/*
 * On wake, builds the house's visible model: a new instance of the prefab, tagged and layered as
 * an obstacle, randomly scaled, turned -90 degrees about y, with a trigger box collider and a
 * MapModel component.
 */
using UnityEngine;
using Dralavel;

public class House : MapObject {

    [SerializeField] Vector3 initScale = default;

    [SerializeField] GameObject prefab = default;

	protected override void Awake() {
		base.Awake();

        // Scales initScale by a random 0.7 to 1.0, keeping its axis ratios.
        initScale = initScale * Mathf.Lerp(0.7f, 1f, Random.value);

		UpdateModel();
	}

	private void UpdateModel() {
		var model = Instantiate(prefab);
		model.name = "Model";
		
        model.tag   = "Obstacle";
        model.layer = LayerMask.NameToLayer("Obstacle");

		model.transform.SetParent(this.transform);
		model.transform.localScale  = initScale;
		model.transform.rotation    = Quaternion.Euler(0, -90, 0);

		var boxCollider = model.AddComponent<BoxCollider>();
		var size = boxCollider.size;
		// The box is narrowed by 0.01 on x only.
		size.x -= 0.01f;
		boxCollider.size = size;
		boxCollider.isTrigger = true;

		model.AddComponent<MapModel>();
	}
}
