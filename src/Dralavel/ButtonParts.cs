using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
    /// <summary>
    /// A UI part with a Button. A press plays the press animation, which then calls OnClick;
    /// handlers wired to the Button in the scene run at the press itself.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class ButtonParts : uGUIParts
    {
        [SerializeField]
        protected ImageParts buttonImage;

        protected override void Awake()
        {
            base.Awake();
            GetComponent<Button>().onClick.AddListener(PlayAnimation);
        }

        /// <summary>
        /// Shrinks the button to 0.95 over 0.125 s, then restores it and clicks. The click has its
        /// own timer, so an appeal pulse that cuts the shrink short does not drop it. A button its
        /// scene handler has just hidden does neither.
        /// </summary>
        protected virtual void PlayAnimation()
        {
            if (!gameObject.activeInHierarchy) { return; }
            ChangeScale(Vector3.one, Vector3.one * 0.95f, 0.125f, () => { ChangeScale(Vector3.one); });
            StartCoroutine(DoCoroutine(0.125f, null, (curve, rate) => { }, OnClick));
        }

        protected virtual void OnClick() { }

        /// <summary>
        /// Sets the sprite of the button image, or of the Image on this object when none is set.
        /// </summary>
        public void ChangeImage(Sprite sprite)
        {
            var image = buttonImage != null ? buttonImage.GetComponent<Image>() : GetComponent<Image>();
            if (image != null) { image.sprite = sprite; }
        }
    }
}
