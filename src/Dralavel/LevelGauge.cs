using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// The stage progress bar with the level the play screen shows (LevelManager.ShownCurrentLevel).
    /// It starts empty each time it shows and each time the level changes.
    /// </summary>
    public class LevelGauge : GaugeParts
    {
        [SerializeField]
        private BaseTextParts levelText;

        private int shownLevel;

        protected override void OnActivate()
        {
            base.OnActivate();
            ResetFillAmount();
        }

        private void Update()
        {
            if (shownLevel == LevelManager.Instance.ShownCurrentLevel) { return; }

            shownLevel = LevelManager.Instance.ShownCurrentLevel;
            ResetFillAmount();
            if (levelText != null) { levelText.UpdateText(shownLevel.ToString()); }
        }

        public void UpdateProgressBar(float progressRate, float duration)
        {
            UpdateFillAmount(Mathf.Lerp(minValue, maxValue, progressRate), duration);
        }
    }
}
