/*
 * Plays a crash particle burst whose start color comes from the Gradient passed as the parameter.
 */
using UnityEngine;

public class CrashEffect : BaseEffect
{
    public override void PlayEffect<T>(T param)
    {
        var main = MyEffect.main;
        var currentBaseCurve = main.startSize;

        Gradient currentColor = (Gradient)(object)param;

        main.startColor = new ParticleSystem.MinMaxGradient()
        {
            mode = ParticleSystemGradientMode.Gradient,
            gradient = currentColor,
        };

        Play();
    }
}
