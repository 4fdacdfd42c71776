/*
 * Title screen that plays the cross-promotion ad only above level 10 and shows or hides it with
 * the panel; on activation it keeps its window hidden and not blocking raycasts.
 */
using HyperCasual.CrossPromotion;
using UnityEngine;

namespace Dralavel
{
   public class TitlePanel : Panel
   {
      [SerializeField] private CrossPromotionAdPlayer crossPromotion;
      [SerializeField] private ImageParts window;

      private int currentLevel;


      protected override void Start()
      {
         base.Start();

         // The level is read once here; base.Start's Deactivate has already run by this point,
         // while the level was still 0.
         currentLevel = LevelManager.Instance.CurrentLevel;
         
         if (currentLevel > 10)  { crossPromotion.Play(); }
         else                    { crossPromotion.Hide(); }
      }


      public override void Activate()
      {
         base.Activate();

         if (currentLevel > 10) { crossPromotion.Show(); }

         window.Hide();
         window.Deactivate();
         window.UpdateRaycastTarget(false);
         
      }


      public override void Deactivate()
      {
         base.Deactivate();

         if (currentLevel > 10) { crossPromotion.Hide(); }
      }
   }
}
