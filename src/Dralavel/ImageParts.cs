using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
    /// <summary>
    /// A UI part drawn by the Image on its object. Showing and hiding switch the Image.
    /// </summary>
    [RequireComponent(typeof(Image))]
    public class ImageParts : uGUIParts
    {
        private Image image;
        private Coroutine colorCor;

        // The Image may be needed before Awake, as parts are hidden before their object wakes.
        private Image MyImage
        {
            get
            {
                if (image == null) { image = GetComponent<Image>(); }
                return image;
            }
        }

        public float FillAmount
        {
            get { return MyImage.fillAmount; }
            set { MyImage.fillAmount = value; }
        }

        public override void Show()
        {
            MyImage.enabled = true;
        }

        public override void Hide()
        {
            MyImage.enabled = false;
        }

        public override void ChangeColor(Color color)
        {
            if (colorCor != null) { StopCoroutine(colorCor); }
            MyImage.color = color;
        }

        /// <summary>
        /// Fades from the current colour.
        /// </summary>
        public void ChangeColor(Color idealColor, float duration)
        {
            Color startColor = MyImage.color;

            if (colorCor != null) { StopCoroutine(colorCor); }
            colorCor = StartCoroutine(DoCoroutine(duration, null, (curve, rate) =>
            {
                MyImage.color = Color.Lerp(startColor, idealColor, rate);
            }));
        }
    }
}
