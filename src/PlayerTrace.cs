/*
 * Drives a right and a left tire trail as one pair. Each call forwards the same setting to both
 * trails.
 */
using UnityEngine;

public class PlayerTrace : MonoBehaviour
{
	[SerializeField]
	TireTrace rightTrace;
	[SerializeField]
	TireTrace leftTrace;

	public void Activate(){
		rightTrace.Activate ();
		leftTrace.Activate ();
	}

	public void Deactivate(){
		rightTrace.Deactivate ();
		leftTrace.Deactivate ();
	}

	public void UpdateLineWidth(float width){
		rightTrace.UpdateLineWidth (width);
		leftTrace.UpdateLineWidth (width);
	}

	/// <summary>
	/// The left trail gets the negated offset, so the two sit dis from the center on opposite
	/// sides.
	/// </summary>
	public void UpdateDistance(float dis){
		rightTrace.UpdateDistance(dis);
		leftTrace.UpdateDistance(-dis);
	}
}
