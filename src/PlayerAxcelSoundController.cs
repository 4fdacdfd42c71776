/*
 * Eases an AudioSource's volume and pitch along quadratic curves. AxcelStart ramps up to full
 * volume and maxPitch over 1.2 seconds. AxcelStop ramps down to silence and minPitch over 0.5
 * seconds, then stops the source. Both run through FloatLerp, which passes a normalised time to a
 * callback each frame.
 */
using UnityEngine;

public class PlayerAxcelSoundController : MonoBehaviour
{
    [SerializeField]
    private AudioSource source = default;

    private PlayerProvider provider = default;

    private float minPitch = 0.3f;
    private float maxPitch = 0.6f;

    void Start()
    {
    }

    public void StartAxcel()
    {

    }

    public void RestartAxcel()
    {

    }

    public void StopAxcel()
    {

    }

    private System.Collections.IEnumerator AxcelStart(float startVolume, float startPitch)
    {
        source.volume = startVolume;

        yield return FloatLerp(1.2f, (float t) =>
        {
            source.volume = Mathf.Lerp(startVolume, 1f, InQuad(t));
            source.pitch = Mathf.Lerp(startPitch, maxPitch, InQuad(t));
        });
    }


    private System.Collections.IEnumerator AxcelStop()
    {
        float startVolume = source.volume;
        float startPitch = source.pitch;
        yield return FloatLerp(0.5f, (float t) =>
        {
            source.volume = Mathf.Lerp(startVolume, 0f, InQuad(t));
            source.pitch = Mathf.Lerp(startPitch, minPitch, OutQuad(t));
        });

        source.Stop();
    }

    private System.Collections.IEnumerator FloatLerp(float duration, System.Action<float> action)
    {
        float t = 0f;

        while (true)
        {
            t += Time.deltaTime;
            // The value can exceed 1 on the last pass; duration 0.5 with 0.2 s frames gives 0.4,
            // 0.8 and 1.2. Mathf.Lerp clamps it, and the final call with 1 lands exactly on the
            // end values.
            action(t / duration);
            if (t > duration)
            {
                break;
            }
            yield return null;
        }
        action(1f);
    }

    private float InQuad(float x)
    {
        return x * x;
    }

    private float OutQuad(float x)
    {
        // Mirror of InQuad that starts fast and slows down; 0.5 gives 0.75.
        return 1f - InQuad(1f - x);
    }

}
