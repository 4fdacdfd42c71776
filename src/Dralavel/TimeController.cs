using System.Collections;
using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// Game speed (Time.timeScale). A fade runs over unscaled time, so it also ends when it slows
    /// the game to a stop.
    /// </summary>
    public class TimeController : SingletonMonoBehaviour<TimeController>
    {
        private Coroutine fadeCor;

        public void UpdateTimeScale(float timeScale)
        {
            if (fadeCor != null) { StopCoroutine(fadeCor); }
            Time.timeScale = timeScale;
        }

        public void FadeTimer(float from, float to, float duration)
        {
            if (fadeCor != null) { StopCoroutine(fadeCor); }
            fadeCor = StartCoroutine(Fade(from, to, duration));
        }

        private IEnumerator Fade(float from, float to, float duration)
        {
            float timer = 0;
            Time.timeScale = from;

            while (timer < duration)
            {
                yield return null;
                timer += Time.unscaledDeltaTime;
                Time.timeScale = Mathf.Lerp(from, to, timer / duration);
            }

            Time.timeScale = to;
        }
    }
}
