/*
 * On every activation, fades the text from InitColor with its alpha lowered by 1 (fully
 * transparent at full alpha) back to InitColor over fadeDuration.
 */
using UnityEngine;

namespace Dralavel
{
   public class FadeInText : TextParts
   {
      [SerializeField]
      private float fadeDuration = .5f;


      protected override void OnActivate()
      {
         base.OnActivate();

         Color idealColor = InitColor;
         ChangeTextColor(idealColor - new Color(0, 0, 0, 1), idealColor, fadeDuration);
      }
   }
}
