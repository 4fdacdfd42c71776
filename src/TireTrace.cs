/*
 * Wraps this object's trail renderer. Activation clears old points before enabling, so a new trail
 * does not connect to the last one. Width and sideways offset can be set separately.
 */
using UnityEngine;

[RequireComponent (typeof(TrailRenderer))]
public class TireTrace : MonoBehaviour
{
	TrailRenderer trail;

	void Awake(){
		trail = GetComponent <TrailRenderer>();
	}

	public void Activate(){
		trail.Clear ();
		trail.enabled = true;
	}

	public void Deactivate(){
		trail.enabled = false;
	}

	public void UpdateLineWidth(float width){
		trail.startWidth = width;
		trail.endWidth = width;
	}

	public void UpdateDistance(float dis){
		Vector3 pos = transform.localPosition;
		pos.x = dis;
		transform.localPosition = pos;
	}
}
