using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
    /// <summary>
    /// Base for a UI element that a Panel drives. Activate shows it and runs OnActivate; Deactivate
    /// hides it and runs OnDeactivate. The base shows and hides by the object's active state. The
    /// timed helpers are coroutines over unscaled game time, shaped by the curve when one is set;
    /// a new one of a kind cuts the running one short.
    /// </summary>
    public class uGUIParts : MonoBehaviour
    {
        [SerializeField]
        protected AnimationCurve movementCurve;

        [SerializeField]
        protected AnimationCurve scaleCurve;

        protected RectTransform rectTrans;

        // Unset until the first Activate or Deactivate; until then the part counts as active
        // when its object is.
        private bool? isActive;

        private Coroutine moveCor;
        private Coroutine scaleCor;

        public bool IsActive { get { return isActive ?? gameObject.activeInHierarchy; } }

        /// <summary>
        /// Local position.
        /// </summary>
        public Vector3 MyPos { get { return transform.localPosition; } }

        public Vector3 MyAnchoredPos { get { return RectTrans.anchoredPosition; } }

        private RectTransform RectTrans
        {
            get
            {
                if (rectTrans == null) { rectTrans = GetComponent<RectTransform>(); }
                return rectTrans;
            }
        }

        protected virtual void Awake()
        {
            rectTrans = GetComponent<RectTransform>();
        }

        protected virtual bool CanActivate()
        {
            return true;
        }

        protected virtual void OnActivate() { }

        protected virtual void OnDeactivate() { }

        /// <summary>
        /// Does nothing while already activated, or when CanActivate refuses.
        /// </summary>
        public void Activate()
        {
            if (isActive == true) { return; }
            if (!CanActivate()) { return; }

            isActive = true;
            Show();
            OnActivate();
        }

        public void Deactivate()
        {
            isActive = false;
            Hide();
            OnDeactivate();
        }

        public virtual void Show()
        {
            gameObject.SetActive(true);
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Colours the graphics on this object.
        /// </summary>
        public virtual void ChangeColor(Color color)
        {
            foreach (var graphic in GetComponents<Graphic>())
            {
                graphic.color = color;
            }
        }

        public void SetParent(Transform parent)
        {
            transform.SetParent(parent, false);
        }

        /// <summary>
        /// Whether the graphics on this object catch taps.
        /// </summary>
        public void UpdateRaycastTarget(bool isTarget)
        {
            foreach (var graphic in GetComponents<Graphic>())
            {
                graphic.raycastTarget = isTarget;
            }
        }

        public void Rotate(Vector3 euler)
        {
            transform.localRotation = Quaternion.Euler(euler);
        }

        public void ChangeSize(Vector2 size)
        {
            RectTrans.sizeDelta = size;
        }

        public void ChangeScale(Vector3 scale)
        {
            if (scaleCor != null) { StopCoroutine(scaleCor); }
            transform.localScale = scale;
        }

        public void ChangeScale(Vector3 to, float duration)
        {
            ChangeScale(transform.localScale, to, duration);
        }

        public void ChangeScale(Vector3 from, Vector3 to, float duration, Action onFinish = null)
        {
            if (scaleCor != null) { StopCoroutine(scaleCor); }
            scaleCor = StartCoroutine(DoCoroutine(duration, scaleCurve, (curve, rate) =>
            {
                transform.localScale = Vector3.LerpUnclamped(from, to, Evaluate(curve, rate));
            }, () =>
            {
                scaleCor = null;
                if (onFinish != null) { onFinish(); }
            }));
        }

        /// <summary>
        /// Sets the local position.
        /// </summary>
        public void MovePosition(Vector3 pos)
        {
            if (moveCor != null) { StopCoroutine(moveCor); }
            transform.localPosition = pos;
        }

        /// <summary>
        /// Moves the anchored position from one point to another.
        /// </summary>
        public void MovePosition(Vector3 from, Vector3 to, float duration, Action onFinish = null)
        {
            if (moveCor != null) { StopCoroutine(moveCor); }
            moveCor = StartCoroutine(DoCoroutine(duration, movementCurve, (curve, rate) =>
            {
                RectTrans.anchoredPosition = Vector2.LerpUnclamped(from, to, Evaluate(curve, rate));
            }, () =>
            {
                moveCor = null;
                if (onFinish != null) { onFinish(); }
            }));
        }

        /// <summary>
        /// Calls step with the curve and the rate 0..1 every frame until the rate reaches 1, then
        /// onFinish a frame later. A duration of zero or less reaches 1 in the first step.
        /// </summary>
        protected IEnumerator DoCoroutine(float duration, AnimationCurve curve, Action<AnimationCurve, float> step, Action onFinish = null)
        {
            float timer = 0;
            float rate = 0;

            while (rate < 1)
            {
                timer += Time.unscaledDeltaTime;
                rate = duration > 0 ? Mathf.Clamp01(timer / duration) : 1;

                step(curve, rate);

                yield return null;
            }

            if (onFinish != null) { onFinish(); }
        }

        /// <summary>
        /// The curve's value at rate, or rate itself when no curve is set.
        /// </summary>
        protected static float Evaluate(AnimationCurve curve, float rate)
        {
            return curve != null && curve.length > 0 ? curve.Evaluate(rate) : rate;
        }
    }
}
