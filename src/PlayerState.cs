/*
 * Tracks whether the player is operational and whether it is in normal or power-up mode, by
 * subscribing to PlayerProvider events in Prepare. Prepare must run before those events fire.
 * Reaching the goal forces normal mode and drops the state to Ignore after five seconds.
 * Reactivate waits for a touch before restoring control.
 */
using System.Collections;
using UnityEngine;
using Dralavel;

public class PlayerState : ActorState
{
	public enum Mode{
		Normal,
		PowerUp,
	}

	public Mode MyMode{ get; set; } 

	public void Prepare(){
		PlayerProvider provider = GetComponent<PlayerProvider> ();
		provider.onActivateAction += Activate;
		provider.onBecomeNormalAction += BecomeNormal;
		provider.onPowerUpAction += PowerUp;
		provider.onDeactivateAction += Deactivate;
		provider.onGoalAction += OnGoal;
	}

	public override void Init(){
		MyState = State.Ignore;
		MyMode = Mode.Normal;
	}

	protected override void Activate(){
		MyState = State.Operational;
	}

	/// <summary>
	/// Handler for the provider's deactivate event; its arguments are ignored.
	/// </summary>
	void Deactivate(Obstacle opp, float speedRate){
		MyState = State.Ignore;
	}

	protected override void Deactivate(){
		MyState = State.Ignore;
	}

	public override void Reactivate(){
		StartCoroutine (StayTap ());
	}

	IEnumerator StayTap(){
		// Polls once per frame, so control returns on the first frame a touch is reported, in
		// normal mode.
		while (TapUtility.GetTouchInfo() == TouchInfo.None) {
			yield return null;
		}
		MyState = State.Operational;
		MyMode = Mode.Normal;
	}

	void OnGoal(){
		MyState = State.Goal;
		if (MyMode == Mode.PowerUp) {
			BecomeNormal ();
		}
		StartCoroutine (GoalActionAfterGoal());
	}

	void BecomeNormal(){
		MyMode = Mode.Normal;
	}

	void PowerUp(){
		MyMode = Mode.PowerUp;
		StartCoroutine (PlayPowerUp ());
	}

	IEnumerator GoalActionAfterGoal(){
		yield return new WaitForSeconds (5f);
		Deactivate ();
	}

	/// <summary>
	/// Eight pulses 0.05 s apart, then one every 0.125 s while power-up mode lasts. BecomeNormal or
	/// a goal ends the loop at its next check.
	/// </summary>
	IEnumerator PlayPowerUp(){
		float interval = 0.05f;
		for(int i = 0; i < 8; ++i){
			SingletonMonoBehaviour<DralavelVibration>.Instance.LightVibrate ();
			yield return new WaitForSeconds (interval);
		}
		while (MyMode == Mode.PowerUp) {
			SingletonMonoBehaviour<DralavelVibration>.Instance.LightVibrate ();
			yield return new WaitForSeconds (interval*2.5f);
		}

	}
}
