/*
 * Tweens the Light's intensity. Every public overload that animates ends in the AnimationCurve
 * one. That overload takes the current intensity as the start, stops any running tween and starts
 * DoCoroutine. DoCoroutine steps a rate from 0 to 1 on unscaled time and hands it to the private
 * UpdateIntensity, which lerps from start to end after reshaping the rate by the curve, if one is
 * given.
 */
using UnityEngine;
using System.Collections;

public class DirectionalLight : MonoBehaviour
{
    private Light myLight = default!;
    private float startValue;
    private float endValue;

    private Coroutine? intensityCor;

    private void Awake()
    {
        myLight = GetComponent<Light>();
    }

    private void UpdateIntensity(AnimationCurve animationCurve, float currentRate)
    {
        if (animationCurve != null)
        {
            currentRate = animationCurve.Evaluate(currentRate);
        }
        myLight.intensity = Mathf.Lerp(startValue, endValue, currentRate);
    }

    public void UpdateIntensity(float idealValue)
    {
        myLight.intensity = idealValue;
    }

    public void UpdateIntensity(float idealValue, float duration)
    {
        UpdateIntensity(null, idealValue, duration, null);
    }

    public void UpdateIntensity(float startValue, float idealValue, float duration, System.Action? onFinish = null)
    {
        // Jumping to startValue first makes the tween read it as its starting intensity.
        UpdateIntensity(startValue);
        UpdateIntensity(null, idealValue, duration, onFinish);
    }

    public void UpdateIntensity(AnimationCurve animationCurve, float idealValue, float duration, System.Action? onFinish = null)
    {
        startValue = myLight.intensity;
        endValue = idealValue;

        // A floor on duration avoids dividing by zero, so a tween of 0 finishes on its first
        // frame.
        if (duration <= 0)
        {
            duration = 0.001f;
        }

        if (intensityCor != null)
        {
            StopCoroutine(intensityCor);
        }
        // The onFinish of a tween replaced here never runs, because its coroutine is stopped
        // before its loop ends.
        intensityCor = StartCoroutine(DoCoroutine(duration, animationCurve, UpdateIntensity, onFinish));
    }

    protected IEnumerator DoCoroutine(float duration, AnimationCurve animationCurve, System.Action<AnimationCurve, float> action, System.Action onFinish)
    {
        float timer = 0;
        float rate = 0;

        while (rate < 1)
        {
            // Unscaled time keeps fades running while the time scale is faded to 0.
            timer += Time.unscaledDeltaTime;
            rate = Mathf.Clamp01(timer / duration);

            action(animationCurve, rate);

            yield return null;
        }

        if (onFinish != null)
        {
            onFinish();
        }
    }
}
