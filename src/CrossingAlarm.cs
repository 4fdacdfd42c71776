/*
 * Runs a level-crossing alarm on activation. A looping coroutine first waits a random 0.5–2.5 s.
 * Each cycle then lights the Lamp and plays the alarm plus a delayed train sound when the player
 * is near. It toggles the lamp six times, asks the parent ITrainRoad to spawn a train, and rests
 * for an interval chosen once per activation. Awake needs a Lamp on the same object and an
 * ITrainRoad on the parent. StopAlart runs on deactivation and before each restart; it stops the
 * loop and clears the lamp.
 */
using System.Collections;
using UnityEngine;
using Dralavel;

[RequireComponent(typeof(Lamp))]
public class CrossingAlarm : MapObject
{
    /// <summary>
    /// Handle of the running Alart loop, kept so a later StopAlart can stop it.
    /// </summary>
    private Coroutine? cor;

    private Lamp lamp = default!;

    [SerializeField]
    private float maxDuration = 7;

    [SerializeField]
    private AudioClip alartSound = default!;

    [SerializeField]
    private AudioClip trainSound = default!;

    private ITrainRoad trainRoad = default!;

    protected override void Awake()
    {
        base.Awake();
        lamp = GetComponent<Lamp>();
        trainRoad = transform.parent.GetComponent<ITrainRoad>();
    }

    protected override void OnActivate()
    {
        // Stopping first keeps a repeated activation from leaving two alarm loops running.
        StopAlart();

        // The rest interval is drawn once here, between 2.5 s and maxDuration, and reused every
        // cycle until the next activation.
        cor = StartCoroutine(Alart(Random.Range(2.5f, maxDuration)));

        ChangeScale(Vector3.one * 2);
    }

    protected override void OnDeactivate()
    {
        StopAlart();
    }

    public void StopAlart()
    {
        if (cor != null)
        {
            StopCoroutine(cor);
        }

        lamp.EndFrash();
    }

    public void InitPos(float angle, float length)
    {
        // Shallow, short roads use a fixed spot. Otherwise the alarm is pushed back in proportion
        // to length: t goes 0.15→0.3 as length reaches 25 and stays at 0.3 beyond that.
        if (Mathf.Abs(angle) < 50 && length < 20)
        {
            transform.localRotation = Quaternion.Euler(0, -180, 0);
            transform.localPosition = new Vector3(1.9f, 0, -0.96f);
        }
        else
        {
            float t = Mathf.Lerp(0.15f, 0.3f, length / 25f);

            transform.localRotation = Quaternion.Euler(0, -180, 0);
            transform.localPosition = transform.InverseTransformDirection(-transform.forward) * length * t + new Vector3(1.9f, 0, -0.96f);
            // Last, the world rotation is forced to a fixed yaw, whatever the parent's rotation.
            transform.rotation = Quaternion.Euler(0, -180, 0);
        }
    }

    //警報
    private IEnumerator Alart(float duration)
    {
        // This random first wait staggers the start of the first cycle.
        yield return new WaitForSeconds(Random.Range(0.5f, 2.5f));
        while (true)
        {
            lamp.StartFrash();

            ChangeScale(Vector3.one * 2, Vector3.one * 2.5f, 0.15f);
            yield return new WaitForSeconds(0.1f);


            // 近くにいたら
            if (IsNearPlayer())
            {
                int id = SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, alartSound, transform, SoundManager.Space.ThreeD, 0, 0.8f);

                // The train sound trails the alarm by 1.2 s, about 0.6 s after the six flashes below
                // end and the train spawns.
                StartCoroutine(Delay(1.2f, () => SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, trainSound, transform, SoundManager.Space.ThreeD, 0, 0.8f)));

                SingletonMonoBehaviour<SoundManager>.Instance.SetUpThreeDSound(id, 0, 0f, 12f);
            }

            for (int i = 0; i < 6; i++)
            {
                lamp.Frash();
                yield return new WaitForSeconds(0.1f);
            }

            lamp.EndFrash();

            // Each cycle spawns exactly one train, right after the flashes stop.
            trainRoad.SpawnTrain();

            ChangeScale(Vector3.one * 2.5f, Vector3.one * 2, 0.15f);

            yield return new WaitForSeconds(duration);
        }
    }

    private IEnumerator Delay(float delayTime, System.Action action)
    {
        yield return new WaitForSeconds(delayTime);

        action();
    }
}
