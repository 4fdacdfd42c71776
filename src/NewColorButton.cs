/*
 * Drives a button that offers an extra skin color in exchange for a rewarded video. UpdateState
 * activates the button when any color of the given save data is still locked and deactivates it
 * otherwise. CanActivate is overridden to require a loaded rewarded video. While the button is
 * active, a coroutine slides it in and then pulses it with a glint every three seconds. A click
 * plays the video; on reward it asks the skin list to show a new color and deactivates the button
 * if no further video is loaded.
 */
using HyperCasual;
using HyperCasual.Ads;
using Dralavel;
using System.Collections;
using UnityEngine;

public class NewColorButton : ButtonParts
{
	[SerializeField] private SkinList skinList;

	private Vector2 basePos;

	[SerializeField] private KagayakiEffect kagayakiEffect;

	private Coroutine appealCor;

	protected override void Awake()
	{
		base.Awake();

		basePos = rectTrans.anchoredPosition;
	}

	public void UpdateState(SkinDataManager.SkinSaveData saveData)
	{
		var list = saveData.unlockList;

		// One false entry is enough to activate; an empty list falls through to Deactivate.
		for (int i = 0; i < list.Count; i++)
		{
			if (!list[i])
			{
				Activate();
				return;
			}
		}

		Deactivate();
	}

	protected override bool CanActivate() => SettingsObject<AdManager>.Instance.IsRewardBasedVideoLoaded();

	protected override void OnActivate()
	{
		base.OnActivate();
		if (appealCor != null) { StopCoroutine(appealCor); }
		appealCor = StartCoroutine(Appeal());
	}

	protected override void OnDeactivate()
	{
		base.OnDeactivate();
		if (appealCor != null) { StopCoroutine(appealCor); }
	}

	private IEnumerator Appeal()
	{
		var targetPos = basePos;

		// targetPos keeps the y recorded in Awake but uses x = -50, and the 0.5 s move runs
		// between it and basePos.
		targetPos.x = -50f;

		MovePosition(targetPos, basePos, 0.5f);

		yield return new WaitForSeconds(1.5f);

		// The loop ends once IsActive turns false, and OnDeactivate also stops the coroutine
		// through appealCor.
		while (IsActive)
		{
			ChangeScale(Vector3.one, Vector3.one * 1.1f, 0.6f);
			kagayakiEffect.ShowKagayaki(new Vector2(200f, 100f), 1.0f, 1.2f);
			yield return new WaitForSeconds(3f);
		}
	}

	protected override void OnClick()
	{
		SettingsObject<AdManager>.Instance.ShowRewardBasedVideoWithKey(
			SingletonMonoBehaviour<DralavelAdManager>.Instance.GetNewColorKey,
			(n) =>
			{
				skinList.ShowNewColor();
				if (!CanActivate()) { Deactivate(); }
			},
			(error) => {});
	}
}
