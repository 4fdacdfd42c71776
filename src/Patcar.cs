/*
 * Car skin that also starts its PatLamp flashing each time it activates.
 */
using UnityEngine;

public class Patcar : CarSkin
{
	[SerializeField]
	PatLamp patLamp;
	protected override void OnActivate(){
		base.OnActivate ();
		patLamp.Activate ();
	}
}
