/*
 * Switches smoke effects and trails in response to PlayerProvider events hooked up in Prepare.
 * Power-up swaps in the power smoke and trace, normal mode swaps back, and braking lays a brake
 * trace. Init forces the normal look.
 */
using UnityEngine;
using Dralavel;

public class PlayerTail : MonoBehaviour
{
	[SerializeField]
	BaseEffect normalSmoke;
	[SerializeField]
	BaseEffect powerUpSmoke;
	[SerializeField]
	PlayerTrace brakeTrace;
	[SerializeField]
	PlayerTrace powerTrace;

	void Awake(){
	}

	public void Prepare(){
		PlayerProvider provider = GetComponent<PlayerProvider> ();
		provider.onBrakeAction += OnBrake;
		provider.onEndBrakeAction += OnEndBrake;
		provider.onBecomeNormalAction += BecomeNormal;
		provider.onPowerUpAction += PowerUp;
		provider.onDeactivateAction += Deactivate;
	}

	public void Init(){
		BecomeNormal ();
	}

	void PowerUp(){
		normalSmoke.Stop ();
		powerUpSmoke.Play ();
		powerTrace.Activate ();
	}

	void BecomeNormal(){
		powerUpSmoke.Stop ();
		normalSmoke.Play ();
		powerTrace.Deactivate ();
	}

	/// <summary>
	/// The brake trace is cleared only when a train stops the player; other obstacles and a null
	/// opponent leave it in place.
	/// </summary>
	void Deactivate(Obstacle opp, float speedRate){
		if (opp == null) {
			return;
		}
		if (opp.MySpawnerType == SpawnerType.Train) {
			brakeTrace.Deactivate ();
		}
	}

	void OnBrake(float speedRate){
		brakeTrace.Activate ();
	}

	/// <summary>
	/// Ending a brake while moving removes the trace; ending at a standstill keeps it.
	/// </summary>
	void OnEndBrake(bool isMove){
		if (isMove) {
			brakeTrace.Deactivate ();
		}
	}
}
