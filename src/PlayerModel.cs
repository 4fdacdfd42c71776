using UnityEngine;
using Dralavel;

/// <summary>
/// The player's car skin: built from the selected skin, stopped at a crash and put back upright
/// where the crash happened on continue.
/// </summary>
public class PlayerModel : ActorModel
{
    private PlayerProvider provider;
    private Quaternion prevRotation = Quaternion.identity;

    public CarSkin MyCarSkin { get; private set; }

    /// <summary>
    /// Where the car was when the run stopped, before any crash impulse moved it.
    /// </summary>
    public Vector3 PrevPos { get; private set; }

    public void Prepare()
    {
        provider = GetComponent<PlayerProvider>();
        provider.onReactivateAction += Reactivate;

        ChangeModel();
    }

    public override void Init()
    {
        base.Init();
        MyCarSkin.Activate();
    }

    /// <summary>
    /// Replaces the skin with the one currently selected in SkinDataManager.
    /// </summary>
    public void ChangeModel()
    {
        if (MyCarSkin != null)
        {
            Destroy(MyCarSkin.gameObject);
        }

        var skinTrans = Instantiate(SingletonMonoBehaviour<SkinDataManager>.Instance.GetCurrentSkin()).transform;
        skinTrans.SetParent(transform, false);
        skinTrans.localPosition = Vector3.zero;
        skinTrans.localRotation = Quaternion.identity;

        MyCarSkin = skinTrans.GetComponent<CarSkin>();
        MyCarSkin.Activate();
    }

    public void Deactivate(Obstacle opp, float speedRate)
    {
        Record();
        MyCarSkin.Deactivate();
    }

    /// <summary>
    /// Dropping out of view is no crash, so the car continues from where it stands.
    /// </summary>
    public void OnFrameOut()
    {
        Record();
    }

    private void Record()
    {
        PrevPos = transform.position;
        prevRotation = Quaternion.Euler(0f, transform.eulerAngles.y, 0f);
    }

    private void Reactivate()
    {
        transform.SetPositionAndRotation(PrevPos + Vector3.up * 0.2f, prevRotation);
        MyCarSkin.Reactivate();
    }
}
