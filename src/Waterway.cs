using Dralavel;
using UnityEngine;

/// <summary>
/// Water floor: the first player contact ends the run with a splash.
/// </summary>
public class Waterway : BaseSide
{
    [SerializeField]
    private MapModel waterModel;
    //着水時のエフェクト
    [SerializeField]
    private BaseEffect splashEffect;
    [SerializeField]
    private AudioClip splashSound;

    private bool isSubmerged = false;

    protected override void OnActivate()
    {
        base.OnActivate();
        waterModel.UpdateCollisionEnable(true);
        isSubmerged = false;
    }

    protected override void OnHittedEnter(Transform coll)
    {
        // One-shot per activation; OnActivate resets it.
        if (isSubmerged) return;

        // Expects the collider's parent to carry a PlayerProvider. A hit while it is ignored
        // latches nothing, so a later fall into the water still counts.
        if (coll.transform.parent.GetComponent<PlayerProvider>().MyState == ActorState.State.Ignore) return;
        isSubmerged = true;
        coll.transform.parent.GetComponent<PlayerProvider>().OnSubmerged();

        // Collision is disabled and camera tracking stopped so the player sinks out of view.
        waterModel.UpdateCollisionEnable(false);
        SingletonMonoBehaviour<CameraProvider>.Instance.UpdateIsTracking(false);

        var pos = coll.position;
        // Splash is drawn at a fixed 2.6 units above the water model.
        pos.y = waterModel.transform.position.y + 2.5f + 0.1f;
        splashEffect.PlayEffect(pos, 0);
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, splashSound, SoundManager.Space.TwoD, 0, 0.8f);
    }
}
