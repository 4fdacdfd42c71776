/*
 * Drives an engine sound on the car's AudioSource. Activate and Reactivate restart a per-frame
 * coroutine that maps the player's speed rate to pitch and start playback, while Deactivate stops
 * both. The first Activate also subscribes to the game's goal event, which fades the volume out
 * over 1.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

[RequireComponent(typeof(AudioSource))]
public class AxcelSound : BaseCarParts
{
    private AudioSource myAudio = default;
    /// <summary>
    /// Guards the goal-event subscription, so repeated Activate calls add the handler only once.
    /// </summary>
    private bool isInit = default;

    private Coroutine rollCor = default;
    /// <summary>
    /// Last pitch written, so the loop touches the AudioSource only when the value changes.
    /// </summary>
    private float prevPicth = default;

    private void Awake()
    {
        myAudio = GetComponent<AudioSource>();
    }

    public override void Activate()
    {
        if (rollCor != null)
        {
            StopCoroutine(rollCor);
        }
        rollCor = StartCoroutine(Sound());
        myAudio.Play();

        if (!isInit)
        {
            isInit = true;

            GameManager.Instance.OnGoal += () =>
            {
                StartCoroutine(DoMute(1.5f));
            };
        }
    }

    public override void Deactivate()
    {
        if (rollCor != null)
        {
            StopCoroutine(rollCor);
        }
        myAudio.Stop();
    }

    public override void Reactivate()
    {
        if (rollCor != null)
        {
            StopCoroutine(rollCor);
        }
        rollCor = StartCoroutine(Sound());
        myAudio.Play();
    }

    private IEnumerator Sound()
    {
        var playerMover = (GameManager.Instance as ThisGameManager).Player.GetComponent<PlayerMover>();

        while (true)
        {
            yield return null;

            float rate = playerMover.CurrentSpeedRate;
            // A speed rate of 0 gives pitch 1, 0.5 gives 1.5 and 1 gives 2; Mathf.Lerp clamps
            // rates outside 0 to 1.
            float newPitch = Mathf.Lerp(1f, 2f, rate);

            if (prevPicth == newPitch)
            {
                continue;
            }

            myAudio.pitch = newPitch;
            prevPicth = newPitch;
        }
    }

    private IEnumerator DoMute(float duration)
    {
        float timer = 0f;
        float t = 0f;

        while (t < 1)
        {
            yield return null;

            timer += Time.deltaTime;

            t = Mathf.Clamp01(timer / duration);

            // Volume starts from 0.05 whatever it was before and reaches 0 once timer hits
            // duration, which also ends the loop.
            var volume = Mathf.Lerp(0.05f, 0f, t);
            myAudio.volume = volume;
        }
    }

}
