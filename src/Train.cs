/*
 * Train obstacle that runs without gravity, sounds its horn in 2D on entering a NearMissArea
 * trigger, and stops its running sound when halted. On a crash with the player it checks the
 * Player layer ahead. With another player close along its path, it throws the player off with
 * spin, slows time and ends the game. With one only in a short box ahead, it just pushes the
 * player. Otherwise the base handler runs.
 */
using System.Collections;
using UnityEngine;
using Dralavel;

public class Train : Obstacle
{
    private const string AchievementKey = "BlowUpTrainCount";

    [SerializeField]
    private AudioClip trainSound = default!;

    [SerializeField]
    private AudioClip hornSound = default!;

    private int id = -1;

    public override void Lanch()
    {
        base.Lanch();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        rb.useGravity = false;
    }

    protected virtual void OnTriggerEnter(Collider col)
    {
        if (!col.gameObject.CompareTag("NearMissArea")) return;

        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, hornSound, SoundManager.Space.TwoD, 0, 0.75f);
    }

    protected override void Stop(Transform opp)
    {
        base.Stop(opp);
        SingletonMonoBehaviour<SoundManager>.Instance.Stop(SoundType.SE, trainSound.name, id);
    }

    public override void OnCrashToPlayer(Transform playerTrans)
    {
        var rb = playerTrans.GetComponent<Rigidbody>();
        int mask = LayerMask.GetMask("Player");

        // めっちゃ近くに別のプレイヤーがいたら
        if (ObjectSearcher.HasObject(transform.position, transform.forward, 30, mask))
        {
            mapModel.UpdateCollisionEnable(false);
            rb.MoveRotation(Quaternion.Euler(transform.forward * 10));
            // Adds (forward + 1.5 up) × 30 as a velocity change; for a train facing +z that is 30
            // forward and 45 up.
            rb.AddForce((transform.forward + Vector3.up * 1.5f) * 30, ForceMode.VelocityChange);
            rb.AddTorque(10 * transform.forward * Mathf.PI, ForceMode.VelocityChange);
            StartCoroutine(CrashAction());
            return;
        }
        // 前に別のプレイヤーがいたら
        else if (ObjectSearcher.HasObjectInBox(transform.position, Vector3.one, transform.forward, 15, mask))
        {
            // 連絡しなくていい
            mapModel.UpdateCollisionEnable(false);
            rb.AddForce(transform.forward * 5, ForceMode.VelocityChange);
            rb.AddTorque(10 * transform.forward * Mathf.PI, ForceMode.VelocityChange);
            // The base handler gets null here instead of the player transform.
            base.OnCrashToPlayer(null);
            return;
        }

        base.OnCrashToPlayer(playerTrans);
    }

    /// <summary>
    /// Overridden with an empty body, so rolling a train does nothing.
    /// </summary>
    public override void Roll(Transform playerTrans)
    {
    }

    private IEnumerator CrashAction()
    {
        float slowRate = 0.05f;
        SingletonMonoBehaviour<TimeController>.Instance.UpdateTimeScale(slowRate);
        // WaitForSeconds uses scaled time, so 0.3 × 0.05 = 0.015 game seconds lasts about 0.3 real
        // seconds.
        yield return new WaitForSeconds(0.3f * slowRate);

        SingletonMonoBehaviour<TimeController>.Instance.UpdateTimeScale(1f);

        SingletonMonoBehaviour<CameraProvider>.Instance.PlayAction(CameraFunctionType.SHAKE, 1.5f, 0.3f);
        SingletonMonoBehaviour<DralavelVibration>.Instance.HeavyVibrate();
        SingletonMonoBehaviour<GameManager>.Instance.GameOver();
    }
}
