/*
 * Counts Increase calls between StartMeasure and EndMeasure and logs them as a per-minute rate;
 * StartMeasure must come first, since it zeroes the count and records the start time.
 */
using UnityEngine;

namespace Dralavel
{
    public class BpmChecker : SingletonMonoBehaviour<BpmChecker>
    {
        int count;
        float startTime;

        void Init()
        {
            count = 0;
        }

        public void Increase()
        {
            count++;
        }

        public void StartMeasure()
        {
            Init();
            startTime = Time.time;
        }

        public void EndMeasure()
        {
            var t = Time.time - startTime;
            // Example: 10 beats over 5 seconds gives 60 / 5 = 12, logged as 120 bpm.
            float result = 60 / t;
            Debug.Log("bpm: " + count * result + " time: " + t);
        }
    }
}
