/*
 * Drives a Unity UI Text for the shared text-part base: colour fades reach the Text through the
 * curve-step override. Activation re-runs the font and localisation step, so text set earlier by
 * UpdateText is replaced whenever LanguageKey is non-empty. Subclasses that write their own text
 * on activation, such as LevelClearPhrase, therefore call base.OnActivate first so that their text
 * is the one left.
 */
using UnityEngine;
using UnityEngine.UI;
using System;



namespace Dralavel
{
   /// <summary>
   /// Text part backed by a Unity UI Text. On wake and on each activation it applies the
   /// environment's font and the localised text.
   /// </summary>
   [RequireComponent(typeof(Text))]
   public class TextParts : BaseTextParts
   {
      protected Text text;


      //===========================================
      // methods
      //===========================================
      #region

      protected override void Awake()
      {
         text = GetComponent<Text>();
         // InitColor is taken from the Text's inspector colour before base.Awake, and later fades
         // and flashes use it as the reference colour.
         InitColor = text.color;
         base.Awake();

         UpdateFont();
      }



      private void UpdateFont()
      {
         Environment myEnvironment = Dralavel.EnvironmentManager.Instance.myEnvironment;

         if (myEnvironment != null && myEnvironment.HasFont)
         {
            UpdateFont(myEnvironment.GetFont(LanguageTranslater.CurrentLanguage));
         }

         if (LanguageKey != "") { UpdateText(LanguageTranslater.Loc(LanguageKey)); }
      }



      protected override void OnActivate()
      {
         base.OnActivate();
         UpdateFont();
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
         // Hide can be called before Awake has cached the Text, so it is fetched on demand.
         if (text == null) { text = GetComponent<Text>(); }
         text.enabled = false;
      }


      protected override void ChangeTextColor(AnimationCurve animationCurve, float currentRate)
      {
         float t = animationCurve.Evaluate(currentRate);
         text.color = Color.Lerp(startColor, endColor, t);
      }


      public override Coroutine ChangeTextColor(Color idealColor, float duration)
      {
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

      public void UpdateFont(Font newFont)
      {
         // A null font is ignored, so a language without a font keeps the current one.
         if (newFont == null) return;
         text.font = newFont;
      }

      #endregion
   }
}
