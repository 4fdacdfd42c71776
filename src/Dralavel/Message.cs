/*
 * Floating text that, on each Display call, snaps back to its wake-time position, sets the text,
 * plays a rise-and-fade animation and then hides itself; a new call restarts the animation.
 */
using System.Collections;
using UnityEngine;


namespace Dralavel
{
   public class Message : TextParts
   {
      [SerializeField]
      private AnimationCurve colorCurve;

      private Coroutine cor;

      private Vector3 initPos;

      

      protected override void Awake()
      {
         base.Awake();
         initPos = MyPos;
      }


      public void Display(string text, float duration = .5f)
      {
         SetPos();

         Show();
         UpdateText(text);

         if (cor != null) { StopCoroutine(cor); }
         cor = StartCoroutine(Do(duration));
      }



      private void SetPos()
      {
         MovePosition(initPos);
      }



      protected IEnumerator Do(float duration)
      {
         float timer    = 0;
         float rate     = 0;
         Color endColor = InitColor;
         endColor.a     = 0;
         // The text rises from 150 units below its resting position while fading from InitColor to
         // fully transparent.
         Vector3 startPos = initPos - Vector3.up * 150;
         Vector3 endPos   = initPos;

         while (rate < 1)
         {
            timer += Time.deltaTime;
            // Both curves are sampled by elapsed time over duration, clamped to 0..1; with the
            // default 0.5 s, 0.25 s in gives rate 0.5.
            rate  = Mathf.Clamp01(timer / duration);

            float t = colorCurve.Evaluate(rate);
            text.color = Color.Lerp(InitColor, endColor, t);
            
            t                        = movementCurve.Evaluate(rate);
            rectTrans.localPosition  = Vector3.Lerp(startPos, endPos, t);

            yield return null;
         }

         Hide();
      }
   }
}
