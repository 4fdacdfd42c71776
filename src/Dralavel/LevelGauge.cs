using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// The stage progress bar. It starts empty each time the play screen shows.
    /// </summary>
    public class LevelGauge : GaugeParts
    {
        protected override void OnActivate()
        {
            base.OnActivate();
            ResetFillAmount();
        }

        public void UpdateProgressBar(float progressRate, float duration)
        {
            UpdateFillAmount(Mathf.Lerp(minValue, maxValue, progressRate), duration);
        }
    }
}
