/*
 * TextMeshPro version of the text part, mirroring TextParts without the font and localisation
 * handling. It caches the TextMeshProUGUI, records its colour as InitColor, and implements
 * showing, hiding, text updates and the per-step colour lerp that BaseTextParts fades use.
 */
using TMPro;
using UnityEngine;

namespace Dralavel
{
   [RequireComponent(typeof(RectTransform))]
   [RequireComponent(typeof(TextMeshProUGUI))]
   public class TMProParts : BaseTextParts
   {
      protected TextMeshProUGUI text;


      protected override void Awake()
      {
         text = GetComponent<TextMeshProUGUI>();
         InitColor = text.color;
         base.Awake();
      }



      public override void Show()
      {
         text.enabled = true;
      }

      public void Show(string text)
      {
         UpdateText(text);
         Show();
      }


      public override void Hide()
      {
         // Hide may run before Awake has cached the component, so it is fetched on demand.
         if (text == null) { text = GetComponent<TextMeshProUGUI>(); }
         text.enabled = false;
      }


      protected override void ChangeTextColor(AnimationCurve animationCurve, float currentRate)
      {
         float t = animationCurve.Evaluate(currentRate);
         text.color = Color.Lerp(startColor, endColor, t);
      }


      public override Coroutine ChangeTextColor(Color idealColor, float duration)
      {
         // Fades from whatever colour the text has now.
         return ChangeTextColor(text.color, idealColor, duration);
      }


      public override void ChangeTextColor(Color color)
      {
         text.color = color;
      }


      public override void ResetText()
      {
         text.text = "";
      }



      public override void UpdateText(string newText)
      {
         text.text = newText;
      }
   }
}
