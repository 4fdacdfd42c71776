/*
 * Shows a praise phrase over the player. The effect follows the player through its TargetTracker,
 * the phrase is billboarded, and a sound effect plays. The text slides up, fades in and pops from
 * 0.2 to 1.3 and back to full scale. After one second billboarding stops and the text fades out.
 * When playback ends, tracking, text and billboard are switched off and the object deactivates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class PraiseEffect : BaseEffect
{
    private TargetTracker targetTracker;
    [SerializeField] private TextParts phraseText;
    [SerializeField] private Billboard billboard;
    [SerializeField] private AudioClip praiseSE;

    private Coroutine lateAct;

    protected override void Awake()
    {
        base.Awake();
        targetTracker = GetComponentInChildren<TargetTracker>();
        targetTracker.UpdateTarget((SingletonMonoBehaviour<GameManager>.Instance as ThisGameManager).Player.transform);
        targetTracker.UpdateBasePos(Vector3.up * 0.5f);
    }

    public override void PlayEffect<T>(T param)
    {
        Vector3 pos = (Vector3)(object)param;
        transform.position = pos;
        targetTracker.UpdateIsTrack(true);
        Play(
            () => { targetTracker.UpdateIsTrack(false); phraseText.Hide(); billboard.isBillboard = false; gameObject.SetActive(false); }
        );
        // Restarting the one-second timer on a repeat call keeps an earlier fade-out from hiding
        // the new phrase.
        if (lateAct != null) StopCoroutine(lateAct);
        lateAct = StartCoroutine(LateAction(() => { 
            billboard.isBillboard = false;
            phraseText.ChangeTextColor(Color.white, new Color(1f, 1f, 1f, 0f), 0.6f, () => phraseText.Hide());
        }));
        billboard.StartBillboard();
        phraseText.Show();
        // Moves the text from one unit below its origin to one unit above it over 0.3 seconds.
        phraseText.MovePosition(Vector2.zero + Vector2.down, Vector2.zero + Vector2.up, 0.3f);
        phraseText.ChangeTextColor(new Color(1f, 1f, 1f, 0f), Color.white, 0.6f);
        // The second scale step starts only when the first finishes, giving 0.7 seconds in all.
        phraseText.ChangeScale(Vector3.one * 0.2f, Vector3.one * 1.3f, 0.3f, () => phraseText.ChangeScale(Vector3.one * 1.3f, Vector3.one, 0.4f));
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, praiseSE, SoundManager.Space.TwoD, 0, 0.6f);
    }

    private IEnumerator LateAction(System.Action action)
    {
        yield return new WaitForSeconds(1f);
        action();
    }
}
