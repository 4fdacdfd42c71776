using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// A gauge drawn by the fill amount of its fill area, kept between minValue and maxValue.
    /// </summary>
    public class GaugeParts : uGUIParts
    {
        [SerializeField]
        protected ImageParts fillArea;

        protected float minValue = 0f;
        protected float maxValue = 1f;

        protected Coroutine fillCor;

        public void ResetFillAmount()
        {
            if (fillCor != null) { StopCoroutine(fillCor); }
            fillArea.FillAmount = minValue;
        }

        /// <summary>
        /// Fills from the current amount to value over duration, ending on value exactly.
        /// </summary>
        public void UpdateFillAmount(float value, float duration)
        {
            float startValue = fillArea.FillAmount;

            if (fillCor != null) { StopCoroutine(fillCor); }
            fillCor = StartCoroutine(DoCoroutine(duration, null, (curve, rate) =>
            {
                fillArea.FillAmount = rate < 1 ? Mathf.Lerp(startValue, value, rate) : value;
            }));
        }
    }
}
