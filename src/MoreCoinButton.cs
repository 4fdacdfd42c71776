/*
 * Button that shows a price and draws attention while active. ShowButton stores the price, updates
 * the text and restarts the Appeal loop, which scales the button up and plays kagayakiEffect every
 * three seconds. Deactivation stops the loop and resets the effect.
 */
using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;
using UnityEngine.UI;

public class MoreCoinButton : ButtonParts
{

	[SerializeField] 
	private KagayakiEffect kagayakiEffect;
	[SerializeField]
	private TextParts priceText;
    public int MyPrice { get; private set; }

	private Coroutine appealCor;

	protected override void Awake()
	{
		base.Awake();
	}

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
        MyPrice = price;
		priceText.UpdateText(MyPrice.ToString());
		// Stopping first keeps a single loop running across repeated ShowButton calls.
		Stop();
		appealCor = StartCoroutine(Appeal());
	}

	private IEnumerator Appeal()
	{
		// Waits one frame before the first IsActive check.
		yield return null;
		while (IsActive)
		{
			ChangeScale(Vector3.one, Vector3.one * 1.15f, 0.6f);
			kagayakiEffect.ShowKagayaki(new Vector2(350f, 120f), 1f, 1.2f);
			yield return new WaitForSeconds(3f);
		}
	}

}
