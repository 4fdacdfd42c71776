/*
 * Displays a replica of the chosen skin on a spinning pedestal. Show starts a constant spin and a
 * repeating stretch of the model, and Hide stops both by their stored handles. UpdateModel,
 * ShowNewSkin, ChangeColor and ChangeNewColor each destroy the current instance, instantiate
 * skins[colorId] under model and mark it as a replica; they differ only in the animation that
 * follows. currentInfo and colorId are shared state, and ChangeColor and ChangeNewColor read
 * currentInfo, so Prepare, UpdateModel or ShowNewSkin must run before them.
 */
using Dralavel;
using System;
using System.Collections;
using UnityEngine;

public class ShowRoom : MapObject
{
	[SerializeField] private Transform pedestalTrans;

	[SerializeField] private MapObject model;

	[SerializeField] private BaseEffect praiseEffect;

	private Transform modelTrans;

	private SkinInfo currentInfo;

	private int colorId;

	[SerializeField] private ImageParts guardWindow;

	Coroutine rollCor;

	Coroutine playCor;

	[SerializeField] private AnimationCurve newColorCurve;

	public void Prepare(SkinInfo currentSkin)
	{
		UpdateModel(currentSkin);
	}

	public override void Show()
	{
		rollCor = StartCoroutine(Roll());
		playCor = StartCoroutine(Idling());
	}

	public override void Hide()
	{
		if (rollCor != null)
		{
			StopCoroutine(rollCor);
		}

		if (playCor != null)
		{
			StopCoroutine(playCor);
		}
	}

	IEnumerator Roll()
	{
		var upVec = Vector3.up;
		var trans = transform;

		while (true)
		{
			yield return null;
			// 20 degrees per second about the up axis; multiplying by deltaTime keeps the speed
			// independent of frame rate.
			trans.Rotate(upVec * Time.deltaTime * 20.0f);
		}
	}

	IEnumerator Idling()
	{
		var baseScale = Vector3.one;
		var interval = new WaitForSeconds(0.25f);

		while (true)
		{
			// A new 0.3 s stretch to y = 1.05 is requested every 0.25 s, which is shorter than the
			// tween's own duration.
			model.ChangeScale(baseScale, baseScale + Vector3.up * 0.05f, 0.3f);
			yield return interval;
		}
	}

	public void UpdateModel(SkinInfo info)
	{
		currentInfo = info;

		// Each new skin starts on color 0, the index instantiated below.
		colorId = 0;

		if (modelTrans != null)
		{
			Destroy(modelTrans.gameObject);
		}

		modelTrans = Instantiate(info.skins[colorId]).transform;
		modelTrans.SetParent(model.transform);
		// The replica sits 0.1 above the model root, the same placement used by every model-swap
		// method here.
		modelTrans.transform.localPosition = Vector3.up * 0.1f;
		modelTrans.transform.localRotation = Quaternion.identity;
		modelTrans.transform.localScale = Vector3.one;

		modelTrans.GetComponent<CarSkin>().BecomeReplica();

		// A short hop of the model from zero to 0.2 up over 0.135 s.
		model.MoveLocalPos(Vector3.zero, Vector3.up * 0.2f, 0.135f);
	}

	public void ShowNewSkin(SkinInfo info)
	{
		currentInfo = info;

		colorId = 0;

		if (modelTrans != null)
		{
			Destroy(modelTrans.gameObject);
		}

		modelTrans = Instantiate(info.skins[colorId]).transform;
		modelTrans.SetParent(model.transform);
		modelTrans.transform.localPosition = Vector3.up * 0.1f;
		modelTrans.transform.localRotation = Quaternion.identity;
		modelTrans.transform.localScale = Vector3.one;

		modelTrans.GetComponent<CarSkin>().BecomeReplica();

		// Instead of the hop, a new skin grows the model from scale 1 to 1.5 and plays the praise
		// effect.
		model.ChangeScale(Vector3.one, Vector3.one * 1.5f, 0.5f);
		praiseEffect.Play();
	}

	public void ChangeColor(int colorId)
	{
		// Reselecting the color already shown only replays the hop, without reinstantiating.
		if (this.colorId == colorId)
		{
			model.MoveLocalPos(Vector3.zero, Vector3.up * 0.2f, 0.135f);
			return;
		}

		this.colorId = colorId;

		if (modelTrans != null)
		{
			Destroy(modelTrans.gameObject);
		}

		modelTrans = Instantiate(currentInfo.skins[colorId]).transform;
		modelTrans.SetParent(model.transform);
		modelTrans.transform.localPosition = Vector3.up * 0.1f;
		modelTrans.transform.localRotation = Quaternion.identity;
		modelTrans.transform.localScale = Vector3.one;

		modelTrans.GetComponent<CarSkin>().BecomeReplica();

		model.MoveLocalPos(Vector3.zero, Vector3.up * 0.2f, 0.135f);
	}

	public void ChangeNewColor(int colorId, Action<int> onFinish)
	{
		if (this.colorId == colorId)
		{
			model.MoveLocalPos(Vector3.zero, Vector3.up * 0.2f, 0.135f);
			return;
		}

		// colorId is updated at once, before the 2 s spin ends, so a repeat call with the same id
		// during the spin only hops.
		this.colorId = colorId;

		// The guard window stays active through the spin and is deactivated inside the callback.
		guardWindow.Activate();

		StartCoroutine(NewColorAction(2.0f, () =>
		{
			guardWindow.Deactivate();
			if (modelTrans != null)
			{
				Destroy(modelTrans.gameObject);
			}

			// Here colorId is the parameter, which shadows the field but holds the same value.
			modelTrans = Instantiate(currentInfo.skins[colorId]).transform;
			modelTrans.SetParent(model.transform);
			modelTrans.transform.localPosition = Vector3.up * 0.1f;
			modelTrans.transform.localRotation = Quaternion.identity;
			modelTrans.transform.localScale = Vector3.one;

			modelTrans.GetComponent<CarSkin>().BecomeReplica();

			praiseEffect.Play();

			// onFinish receives the new color index only after the model has been swapped.
			onFinish(colorId);
		}));
	}

	/// <summary>
	/// Spin speed rises from 20 to 3000 degrees per second, shaped by newColorCurve; rate is
	/// clamped, so the loop ends on the frame timer reaches duration.
	/// </summary>
	IEnumerator NewColorAction(float duration, Action onFinish)
	{
		var trans = transform;
		var upVec = Vector3.up;

		float timer = 0f;
		float rate = 0f;

		int startSpeed = 20;
		int endSpeed = 3000;

		while (rate < 1.0f)
		{
			timer += Time.deltaTime;
			// Example: with duration 2 and timer 1, rate is 0.5, and the curve remaps it before
			// the speed is lerped.
			rate = Mathf.Clamp01(timer / duration);

			var evaluateRate = newColorCurve.Evaluate(rate);

			// Rotates the whole showroom, on top of Roll's 20 degrees per second if Roll is
			// running.
			trans.Rotate(upVec * Time.deltaTime * Mathf.Lerp(startSpeed, endSpeed, evaluateRate));

			yield return null;
		}

		if (onFinish != null)
		{
			onFinish();
		}
	}
}
