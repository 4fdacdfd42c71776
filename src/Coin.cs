/*
 * A pooled collectible coin that spins, can follow a moving obstacle, and pays out when the player
 * touches it. A spawner hands itself in through Activate together with the coin type, and
 * OnActivate sets the scale from that type. On pickup the coin plays an effect and a sound,
 * reports to its spawner, adds money and deactivates, which also stops any tracking.
 */
using Dralavel;
using UnityEngine;

[RequireComponent(typeof(TargetTrackerCorutine))]
public class Coin : MapObject {

    public enum Type { Normal, Big, }

    /// <summary>
    /// Spin rate in degrees per second about world up.
    /// </summary>
    int rollSpeed = 60;

    [SerializeField] AudioClip getSE    = default;
    [SerializeField] AudioClip getBigSE = default;
    CoinSpawner mySpawner;
    Type myType;

    TargetTrackerCorutine targetTracker;

    protected override void Awake() {
        base.Awake();
        targetTracker = GetComponent<TargetTrackerCorutine>();
    }

    /// <summary>
    /// Sets the spawner and type first, so both are in place before the base Activate runs.
    /// </summary>
    public void Activate(CoinSpawner spawner, Type type) {
        mySpawner = spawner;
        myType    = type;

        Activate();
    }

    protected override void OnActivate() {
        base.OnActivate();

        if (myType == Type.Normal) {
            ChangeScale(Vector3.one * 0.5f);
        }
        if (myType == Type.Big) {
            // Big coins are full size on x and z and 0.8 on y; normal coins are half size on every
            // axis.
            ChangeScale(Vector3.one - Vector3.up * 0.2f);
        }
    }

    protected override void OnDeactivate() {
        base.OnDeactivate();
        StopTrack();
    }

    /// <summary>
    /// diffDistance is given to the tracker as its base offset before the target is set and
    /// tracking starts.
    /// </summary>
    public void StartTrack(Obstacle target, Vector3 diffDistance) {
        targetTracker.UpdateBasePos(diffDistance);
        targetTracker.UpdateTarget(target.transform);
        targetTracker.StartTrack(this);
    }

    void StopTrack() {
        targetTracker.StopTrack();
    }

    void Update() {
        transform.Rotate(Vector3.up * Time.deltaTime * rollSpeed, Space.World);
    }

    void OnTriggerEnter(Collider coll) {
        if (!coll.CompareTag("Player")) return;
        // Touches are ignored while the player's state is Ignore, and the coin stays in place.
        if (((ThisGameManager)GameManager.Instance).Player.MyState == ActorState.State.Ignore) return;

        var spawnerType = myType == Type.Normal ? SpawnerType.CoinEffect : SpawnerType.BigCoinEffect;
        var obj = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(spawnerType);
        var effect = obj.GetComponent<BaseEffect>();
        effect.PlayEffect(MyWorldPos);

        // Lets the owning spawner count this pickup toward its full-collection check.
        mySpawner.OnCollect();

        // Normal coins pay 2 and Big coins pay 20, both added through EarnOnView.
        int money = 2;
        if (myType == Type.Big) {
            money = 20;

            SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, getBigSE, SoundManager.Space.TwoD, 0, 0.4f);
        } else {
            SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, getSE, SoundManager.Space.TwoD, 0, 0.4f);
        }
        SingletonMonoBehaviour<MoneyManager>.Instance.EarnOnView(money);
        SingletonMonoBehaviour<DralavelVibration>.Instance.LightVibrate();

        Deactivate();
    }
}
