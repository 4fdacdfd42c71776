/*
 * Attention button. ShowButton restarts a loop that, one frame later and while IsActive holds,
 * scales the button up and plays kagayakiEffect every three seconds. Stop and deactivation end the
 * loop and reset the effect.
 */
using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

public class UnlockNewColorButton : ButtonParts
{

	[SerializeField] 
	private KagayakiEffect kagayakiEffect;
	private Coroutine appealCor;

	protected override void OnActivate()
	{
		base.OnActivate();
	}

	protected override void OnDeactivate()
	{
		base.OnDeactivate();
		Stop();
	}

	public void Stop()
	{
		if (appealCor != null) StopCoroutine(appealCor);
		kagayakiEffect.ResetPos();
	}

	public void ShowButton(int price)
	{
		// Stopping first keeps a single loop running across repeated ShowButton calls.
		Stop();
		appealCor = StartCoroutine(Appeal());
	}

	private IEnumerator Appeal()
	{
		yield return null;
		while (IsActive)
		{
			ChangeScale(Vector3.one, Vector3.one * 1.15f, 0.6f);
			kagayakiEffect.ShowKagayaki(new Vector2(350f, 120f), 1f, 1.2f);
			yield return new WaitForSeconds(3f);
		}
	}

}
