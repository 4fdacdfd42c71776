using UnityEngine;
using Dralavel;

/// <summary>
/// The player's own effects: a crash burst in the car's colour, a blast when a power-up hit
/// blows a car away, praise and the boost kick.
/// </summary>
public class PlayerEffect : ActorEffect
{
    [SerializeField]
    private BaseEffect crashEffect;
    [SerializeField]
    private BaseEffect explodeCircleEffect;
    [SerializeField]
    private BaseEffect ringFragmentEffect;

    [SerializeField]
    private float explodeSize = 2f;
    [SerializeField]
    private float fragmentAmount = 10f;

    private PlayerProvider provider;

    public void Prepare()
    {
        provider = GetComponent<PlayerProvider>();
        provider.onCrashedObstacleAction += OnCrash;
        provider.onBlowUpAction += OnBlowUp;
    }

    public override void Init()
    {
        base.Init();
        crashEffect.Stop();
        explodeCircleEffect.Stop();
        ringFragmentEffect.Stop();
    }

    /// <summary>
    /// Only a crash into an obstacle bursts, not walls, water or frame-out. Listening here also
    /// lets the provider set the continue panel's failure type for the crash.
    /// </summary>
    private void OnCrash()
    {
        crashEffect.PlayEffect(provider.MyCarSkin.ThemaColor);
    }

    private void OnBlowUp()
    {
        explodeCircleEffect.PlayEffect(explodeSize);
        ringFragmentEffect.PlayEffect(fragmentAmount);
    }

    public void OnAxcel()
    {
        SingletonMonoBehaviour<CameraProvider>.Instance.PlayAction(CameraFunctionType.SHAKE, 0.3f, 0.2f);
        SingletonMonoBehaviour<DralavelVibration>.Instance.MediumVibrate();
    }

    public void OnPraise()
    {
        SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.PraiseEffect).GetComponent<BaseEffect>().PlayEffect(transform.position);
    }
}
