/*
 * Button that can activate only while unlockRundomButton.CanUseOnView returns true. While active,
 * it waits half a second and then scales itself up and plays kagayakiEffect every three seconds,
 * until IsActive is false or it is deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

public class TransSkinButton : ButtonParts
{

	[SerializeField] 
	private KagayakiEffect kagayakiEffect;

	[SerializeField]
	private UnlockRandomButton unlockRundomButton;

	private Coroutine appealCor;

	protected override bool CanActivate()
	{
		return unlockRundomButton.CanUseOnView();
	}

	protected override void OnActivate()
	{
		base.OnActivate();
		// Stopping any running loop first keeps repeated activations from leaving two loops
		// running.
		Stop();
		appealCor = StartCoroutine(Appeal());
	}

	protected override void OnDeactivate()
	{
		base.OnDeactivate();
		Stop();
	}

	private void Stop()
	{
		if (appealCor != null) StopCoroutine(appealCor);
	}

	private IEnumerator Appeal()
	{
		yield return new WaitForSeconds(0.5f);
		while (IsActive)
		{
			ChangeScale(Vector3.one, Vector3.one * 1.15f, 0.6f);
			kagayakiEffect.ShowKagayaki(new Vector2(350f, 120f), 1f, 1.2f);
			yield return new WaitForSeconds(3f);
		}
	}
}
