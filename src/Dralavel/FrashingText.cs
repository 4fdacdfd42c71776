/*
 * Text that loops while active: wait 0.1 s, fade to transparent over frashDuration, then fade back
 * to InitColor.
 */
using System.Collections;
using UnityEngine;


namespace Dralavel
{
   public class FrashingText : TextParts
   {
      [SerializeField]
      private float frashDuration;

      private Coroutine cor;



      protected override void OnActivate()
      {
         base.OnActivate();

         cor = StartCoroutine(Frash());
      }



      protected override void OnDeactivate()
      {
         base.OnDeactivate();

         if (cor == null) { return; }
         // Only the loop stops; a fade that is already running continues to its end.
         StopCoroutine(cor);
      }



      private IEnumerator Frash()
      {
         Color idealColor = InitColor;
         idealColor.a = 0;
         float interval = .1f;

         while (true)
         {
            yield return new WaitForSeconds(interval);

            // Yielding the returned Coroutine makes each fade finish before the next one starts.
            yield return ChangeTextColor(idealColor, frashDuration);
            yield return ChangeTextColor(InitColor, frashDuration);
         }
      }
   }
}
