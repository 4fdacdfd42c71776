using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// The continue countdown: full at the start, empty when the time is up.
    /// </summary>
    public class ReviveGauge : GaugeParts
    {
        public void InitFillAmount()
        {
            if (fillCor != null) { StopCoroutine(fillCor); }
            fillArea.FillAmount = maxValue;
        }

        public void UpdateFillAmount(int limitSec, float remainingSec)
        {
            fillArea.FillAmount = Mathf.Lerp(minValue, maxValue, remainingSec / limitSec);
        }
    }
}
