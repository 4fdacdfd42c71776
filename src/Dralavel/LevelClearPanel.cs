/*
 * Level-clear screen. Activation shows the label and hides every button, then a coroutine stages
 * an optional offer before revealing the Next button: a coin-multiplier button or an
 * unlock-new-colour button, each paid for with a rewarded video. Each exit path saves money and
 * score and advances the level before going to the next level or the garage. Once the extra coins
 * are taken, the interstitial on the way out is dropped.
 */
using HyperCasual;
using HyperCasual.Ads;
using HyperCasual.Store.Rate;
using Dralavel.Skin;
using System.Collections;
using UnityEngine;



namespace Dralavel
{
   public class LevelClearPanel : Panel
   {
      [SerializeField, Range(.5f, 5)]
      private float duration = 3;
      /// <summary>
      /// This is only ever set to false, after the more-coin reward; from then on Next and the skin
      /// button skip their interstitials.
      /// </summary>
      private bool showInterstitial = true;


      [SerializeField]
      private BaseTextParts labelText;

      [SerializeField]
      private MoreCoinButton moreCoinButton;

      [SerializeField]
      private ButtonParts nextButton;

      [SerializeField]
      private ButtonParts transSkinButton;

      [SerializeField]
      private UnlockNewColorButton newColorButton;

      [SerializeField]
      private GetCoinEffect coinEffect;

      [SerializeField]
      private SkinButton skinButton;

      private float timer;



      public override void Activate()
      {
         base.Activate();

         labelText       .Activate();
         moreCoinButton  .Deactivate();
         nextButton      .Deactivate();
         transSkinButton .Deactivate();
         newColorButton  .Deactivate();

         StartCoroutine(PlayPerformance(duration));
      }



      private IEnumerator PlayPerformance(float _duration)
      {
         // ------------------------------- transSkinButton
         if (skinButton.UnclokRate != 1)
         {
            transSkinButton.Activate();

            // This branch runs only if transSkinButton reports inactive after the Activate call
            // above and a rewarded video is ready.
            if (!transSkinButton.IsActive && SettingsObject<AdManager>.Instance.IsRewardBasedVideoLoaded())
            {
               int earnAmount = MoneyManager.Instance.TotalEarnMoney;

               // The first multiplier that lifts earnings above 100 wins, with caps of 140 and
               // 130: earning 60 offers min(108, 140) = 108 coins, while earning 40 fails at 1.8x
               // (72) and offers min(112, 130) = 112.
               if (earnAmount * 1.8f > 100)
               {
                  yield return new WaitForSeconds(.2f);
                  
                  moreCoinButton.Activate();
                  moreCoinButton.ShowButton(Mathf.Min((int)(earnAmount * 1.8f), 140));
                  yield return new WaitForSeconds(1f);
               }
               else if (earnAmount * 2.8f > 100)
               {
                  yield return new WaitForSeconds(.2f);

                  moreCoinButton.Activate();
                  moreCoinButton.ShowButton(Mathf.Min((int)(earnAmount * 2.8f), 130));
                  yield return new WaitForSeconds(1f);
               }
               else if (SkinDataManager.Instance.HasLookingColor())
               {
                  newColorButton.Activate();
                  newColorButton.ShowButton(Mathf.Min((int)(earnAmount * 2.8f), 130));
               }
            }
         }

         // ------------------------- end transskin

         yield return new WaitForSeconds(1);


         // The rating dialog is requested only when CurrentLevel equals 18, before the Next button
         // appears.
         if (LevelManager.Instance.CurrentLevel == 18)
         {
            SettingsObject<RateManager>.Instance.ShowRateDialog();
         }



         nextButton.Activate();
      }



      private void ShowAds()
      {
         // No interstitial is shown after the more-coin reward or when GameManager reports
         // IsContinued.
         if (!showInterstitial || GameManager.Instance.IsContinued)
         {
            AfterAds();
            return;
         }

         SettingsObject<AdManager>.Instance.ShowInterstitialWithKey(DralavelAdManager.Instance.GetLevelClearKey, AfterAds, err => { AfterAds(); });
      }


      private void AfterAds()
      {
         ((ThisGameManager)GameManager.Instance).TransNextLevel();
      }



      public void OnTapNextButton()
      {
         // Progress is saved and the level is increased before the ad, so the transition in
         // AfterAds starts with the new level already counted.
         MoneyManager.Instance.SaveEarnMoney();
         ScoreManager.Instance.SaveCurrentScore();
         LevelManager.Instance.Increase();   

         ShowAds();
      }

      public void OnTapMoreCoinButton()
      {
         SettingsObject<AdManager>.Instance.ShowRewardBasedVideoWithKey(DralavelAdManager.Instance.GetMoreCoinKey, n => { AfterAdsOfMoreCoin(); }, err => { moreCoinButton.Deactivate(); });
      }

      private void AfterAdsOfMoreCoin()
      {
         coinEffect.PlayEffect();
         MoneyManager.Instance.EarnOnView(moreCoinButton.MyPrice);
         moreCoinButton.Deactivate();

         showInterstitial = false;

         // The skin button comes back one second after the reward.
         StartCoroutine(LateAction(1, () => { transSkinButton.Activate(); }));
      }

      private IEnumerator LateAction(float duration, System.Action lateAction)
      {
         yield return new WaitForSeconds(duration);
         lateAction.Invoke();
      }


      public void OnTapNewColorButton()
      {
         // Only a completed video saves progress and opens the garage; a failed one just hides the
         // button and leaves the player on this screen.
         SettingsObject<AdManager>.Instance.ShowRewardBasedVideoWithKey(DralavelAdManager.Instance.GetNewColorKey,
            n =>
            {
               MoneyManager.Instance.SaveEarnMoney();
               ScoreManager.Instance.SaveCurrentScore();
               LevelManager.Instance.Increase();

               newColorButton.Deactivate();

               ((ThisGameManager)GameManager.Instance).TransGarageNow(true);
            },
            err =>
            {
               newColorButton.Deactivate();
            }
         );
      }

      public void OnTapTransSkin()
      {
         MoneyManager.Instance.SaveEarnMoney();
         ScoreManager.Instance.SaveCurrentScore();
         LevelManager.Instance.Increase();

         // Unlike ShowAds, this path does not check IsContinued; the garage opens whether the
         // interstitial succeeds or fails.
         if (!showInterstitial)
         {
            ((ThisGameManager)GameManager.Instance).TransGarageNow(false);
            return;
         }

         SettingsObject<AdManager>.Instance.ShowInterstitialWithKey(DralavelAdManager.Instance.GetChangeCarKey,
            () =>         { ((ThisGameManager)GameManager.Instance).TransGarageNow(false); },
            err =>        { ((ThisGameManager)GameManager.Instance).TransGarageNow(false); }
         );
      }
   }
}
