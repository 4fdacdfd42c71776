// Stand-in for Unity's UI system (UnityEngine.UI: Graphic, Image, RawImage, Text, Selectable, Button, Toggle,
// InputField; and in UnityEngine: Canvas, CanvasGroup, RectTransformUtility), written for this build.
// Graphics keep the values set on them and draw nothing. There is no event system: the host taps a control
// with Press() (Button, Toggle) or Enter(text) (InputField), which acts as a tap on it does in Unity: only
// when the control is active, enabled and interactable (CanvasGroups above it included) and its graphic
// takes raycasts (enabled, raycastTarget on, no CanvasGroup above it with blocksRaycasts off).
using System;
using UnityEngine.Events;

namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class CanvasGroup : Behaviour
    {
        private float alphaValue = 1f;
        private bool interactableValue = true;
        private bool blocksRaycastsValue = true;

        public float alpha { get => alphaValue; set => alphaValue = value; }
        public bool interactable { get => interactableValue; set => interactableValue = value; }
        public bool blocksRaycasts { get => blocksRaycastsValue; set => blocksRaycastsValue = value; }

        // Whether an enabled CanvasGroup on t or above it turns the given permission off.
        internal static bool Denies(Transform t, Func<CanvasGroup, bool> allows)
        {
            for (; t != null; t = t.parent)
            {
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !allows(group)) return true;
                }
            }
            return false;
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
            return cam.WorldToScreenPoint(worldPoint);
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        private Color colorValue = Color.white;
        private bool raycastTargetValue = true;

        public virtual Color color { get => colorValue; set => colorValue = value; }
        public virtual bool raycastTarget { get => raycastTargetValue; set => raycastTargetValue = value; }

        // Whether a tap on this graphic reaches it.
        internal bool TakesRaycast()
        {
            return isActiveAndEnabled && raycastTarget && !CanvasGroup.Denies(transform, g => g.blocksRaycasts);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        private Sprite spriteValue;
        private float fillAmountValue = 1f;

        public Sprite sprite { get => spriteValue; set => spriteValue = value; }
        public float fillAmount { get => fillAmountValue; set => fillAmountValue = Mathf.Clamp01(value); }
    }

    public class RawImage : MaskableGraphic
    {
        private Texture textureValue;

        public Texture texture { get => textureValue; set => textureValue = value; }
    }

    public class Text : MaskableGraphic
    {
        private string textValue = "";
        private Font fontValue;

        public virtual string text { get => textValue; set => textValue = value ?? ""; }
        public Font font { get => fontValue; set => fontValue = value; }
    }

    public class Selectable : Behaviour
    {
        private bool interactableValue = true;
        private Graphic targetGraphicValue;

        public bool interactable { get => interactableValue; set => interactableValue = value; }
        public Graphic targetGraphic { get => targetGraphicValue; set => targetGraphicValue = value; }

        public virtual bool IsInteractable()
        {
            return interactable && !CanvasGroup.Denies(transform, g => g.interactable);
        }

        // Whether a tap reaches this control and the control accepts it. The tap lands on the target
        // graphic, else on a Graphic of the control's own object; with no graphic, only CanvasGroups can block it.
        protected bool AcceptsTap()
        {
            if (!isActiveAndEnabled || !IsInteractable()) return false;
            var graphic = targetGraphic != null ? targetGraphic : GetComponent<Graphic>();
            if (graphic != null) return graphic.TakesRaycast();
            return !CanvasGroup.Denies(transform, g => g.blocksRaycasts);
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent onClickValue = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => onClickValue; set => onClickValue = value; }

        // Host entry: a tap on the button. Returns whether it was clicked.
        public bool Press()
        {
            if (!AcceptsTap()) return false;
            onClick.Invoke();
            return true;
        }
    }

    public class Toggle : Selectable
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        private bool isOnValue;
        private ToggleEvent onValueChangedValue = new ToggleEvent();

        public ToggleEvent onValueChanged { get => onValueChangedValue; set => onValueChangedValue = value; }

        public bool isOn
        {
            get => isOnValue;
            set
            {
                if (isOnValue == value) return;
                isOnValue = value;
                onValueChanged.Invoke(value);
            }
        }

        // Host entry: a tap on the toggle flips it. Returns whether it was tapped.
        public bool Press()
        {
            if (!AcceptsTap()) return false;
            isOn = !isOn;
            return true;
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        private string textValue = "";
        private OnChangeEvent onValueChangedValue = new OnChangeEvent();
        private SubmitEvent onEndEditValue = new SubmitEvent();

        public OnChangeEvent onValueChanged { get => onValueChangedValue; set => onValueChangedValue = value; }
        public SubmitEvent onEndEdit { get => onEndEditValue; set => onEndEditValue = value; }

        public string text
        {
            get => textValue;
            set
            {
                value = value ?? "";
                if (textValue == value) return;
                textValue = value;
                onValueChanged.Invoke(value);
            }
        }

        // Host entry: the user taps the field, types until it holds newText and ends the edit.
        // Returns whether the field took the edit.
        public bool Enter(string newText)
        {
            if (!AcceptsTap()) return false;
            text = newText;
            onEndEdit.Invoke(text);
            return true;
        }
    }
}
