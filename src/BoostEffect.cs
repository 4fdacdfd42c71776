/*
 * Switches between an idle and a running child particle effect, while UpdateColor only recolors
 * this object's own particle system. PlayEffect and StopEffect clear the force flag, and
 * ShowReplica leaves it alone. ChangeForce swaps the children only when the flag really changes.
 */
using Dralavel;
using UnityEngine;

public class BoostEffect : BaseEffect
{
    [SerializeField] private BaseEffect idleEffect;
    [SerializeField] private BaseEffect runEffect;

    private bool isForce;

    public override void PlayEffect()
    {
        isForce = false;
        idleEffect.Play();
        runEffect.Stop();
    }

    public void ShowReplica()
    {
        idleEffect.Stop();
        runEffect.Play();
    }

    public void StopEffect()
    {
        isForce = false;
        idleEffect.Stop();
        runEffect.Stop();
    }

    public void UpdateColor(Gradient newColor)
    {
        var startColor = new ParticleSystem.MinMaxGradient();
        startColor.mode = ParticleSystemGradientMode.Gradient;
        startColor.gradient = newColor;

        // The main module writes through to the live particle system, so assigning startColor here
        // takes effect.
        var main = MyEffect.main;
        main.startColor = startColor;
    }

    public void ChangeForce(bool _isForce)
    {
        if (isForce == _isForce) return;
        isForce = _isForce;
        if (isForce) { idleEffect.Stop(); runEffect.Play(); }
        else         { idleEffect.Play(); runEffect.Stop(); }
    }
}
