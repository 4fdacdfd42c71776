/*
 * Shared base for text UI parts: it holds a localisation key and the text's starting colour, and
 * runs timed colour fades. A fade stores its start and end colours in fields and starts one
 * coroutine that repeatedly calls the curve-driven ChangeTextColor, which subclasses override to
 * lerp their own text component; the other virtuals are empty hooks for subclasses to fill in.
 */
using System;
using UnityEngine;


namespace Dralavel
{
   public abstract class BaseTextParts : uGUIParts
   {
      [SerializeField]
      protected string languageKey;
      public string   LanguageKey { get { return languageKey; } }

      public Color InitColor { get; protected set; }

      protected Color startColor;
      protected Color endColor;

      [SerializeField]
      private AnimationCurve textColorCurve;

      /// <summary>
      /// Handle of the running fade, kept so that a new fade can stop the old one first.
      /// </summary>
      private Coroutine colorCor;

      

      protected virtual void ChangeTextColor(AnimationCurve animationCurve, float currentRate)
      {

      }


      public Coroutine ChangeTextColor(Color _startColor, Color idealColor, float duration)
      {
         return ChangeTextColor(_startColor, idealColor, duration, null);
      }


      public Coroutine ChangeTextColor(Color _startColor, Color idealColor, float duration, Action onFinish)
      {
         startColor  = _startColor;
         endColor    = idealColor;

         // A zero or negative duration becomes 0.001 seconds, so the fade still runs as a
         // near-instant one.
         if (duration <= 0) { duration = .001f; }

         if (colorCor != null) { StopCoroutine(colorCor); }
         colorCor = StartCoroutine(DoCoroutine(duration,  textColorCurve, ChangeTextColor, onFinish));

         return colorCor;
      }


      public virtual Coroutine ChangeTextColor(Color idealColor, float duration)
      {
         return null;
      }


      public virtual void ChangeTextColor(Color color)
      {

      }


      public override void ChangeColor(Color color)
      {
         ChangeTextColor(color);
      }


      public virtual void ResetText() { }


      public virtual void UpdateText(string newText) { }
   }
}
