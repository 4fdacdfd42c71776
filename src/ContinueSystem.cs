/*
 * Runs a countdown on unscaled time and hands each outcome to callbacks stored by ResistAction,
 * which must be called before StartCountDown. Update reports the time left each frame, and
 * timeout, DoContinue and DoCancel each stop counting before calling their callback.
 */
using UnityEngine;

/// <summary>
/// 続きを行うと、どうなるか実装する
/// </summary>
public class ContinueSystem : MonoBehaviour
{
    System.Action<float> onCountDown;
    System.Action onTimeOut, onContinue, onCancel;

    /// <summary>
    /// 制限時間が動いているかどうか
    /// </summary>
    bool counting;

    /// <summary>
    /// いくらまで時間が動くか
    /// </summary>
    float timeLimit;




    /// <summary>
    /// カウントダウン
    /// </summary>
    void Update()
    {
        
        if (!counting)
            return;

        // Unscaled time keeps counting even while Time.timeScale is 0.
        if (Time.unscaledTime > timeLimit)
        {
            // Stopping before the callback lets that callback start a new countdown without it
            // being undone afterwards.
            Clear();
            onTimeOut();
            return;
        }

        float timeLeft = timeLimit - Time.unscaledTime;
        onCountDown(timeLeft);
    }

    public void StartCountDown(float duration)
    {
        counting = true;
        timeLimit = Time.unscaledTime + duration;
    }

    public void ResistAction(System.Action<float> onCountDown, System.Action onTimeOut, System.Action onContinue, System.Action onCancel)
    {
        this.onCountDown = onCountDown;
        this.onTimeOut = onTimeOut;
        this.onContinue = onContinue;
        this.onCancel = onCancel;
    }

    public void DoContinue()
    {
        Clear();
        onContinue();
    }

    public void DoCancel()
    {
        Clear();
        onCancel();
    }

    private void Clear()
    {
        counting = false;
        timeLimit = 0f;
    }
}
