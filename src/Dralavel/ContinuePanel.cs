/*
 * Revive-or-retry screen shown after a failure. On activation it either starts a timed countdown
 * with a fill gauge or, when reviving is off or no rewarded video is loaded, hides the gauge and
 * starts nothing. The ContinueSystem on the same object drives the callbacks registered in Awake:
 * each tick updates the gauge, continuing plays a rewarded video, and cancelling retries the
 * stage, possibly after an interstitial.
 */
using HyperCasual;
using HyperCasual.Ads;
using System;
using UnityEngine;

namespace Dralavel
{
   [RequireComponent(typeof(ContinueSystem))]
   public class ContinuePanel : Panel
   {
      //-------------------------------------------
      // properties
      //-------------------------------------------
      #region
      public bool CanRevive { get; set; }

      public string FailureType { get; set; }

      #endregion

      [SerializeField, Range(5, 10)]
      int continueTimeLimit = 5;

      [SerializeField]
      private ImageParts titleTransfer;



      //-------------------------------------------
      // private propertis
      //-------------------------------------------
      #region
      ContinueSystem continueSystem;
      ReviveGauge reviveGauge;
      int           prevCount;
      #endregion



      //-------------------------------------------
      // methods
      //-------------------------------------------
      #region
      protected override void Awake()
      {
         base.Awake();

         continueSystem = GetComponent<ContinueSystem>();
         continueSystem.ResistAction(OnCountDown, OnTimeOut, OnContinue, OnCancel);

         reviveGauge = GetComponentInChildren<ReviveGauge>(true);
         CanRevive = true;
         FailureType = "";
      }



      public override void Activate()
      {
         base.Activate();

         // base.Activate has just activated every child part, including the gauge, so the gauge
         // must be switched off here when there is no revive to offer.
         if (!CanRevive || !SettingsObject<AdManager>.Instance.IsRewardBasedVideoLoaded())
         {
            reviveGauge.Deactivate();
            return;
         }

         reviveGauge.InitFillAmount();
         continueSystem.StartCountDown(continueTimeLimit);
         prevCount = continueTimeLimit;
         titleTransfer.Deactivate();
      }



      private void OnCountDown(float counter)
      {
         reviveGauge.UpdateFillAmount(continueTimeLimit, counter);

         // Acts only when the whole-second value changes; with a limit of 5, the title part
         // appears the first time Mathf.CeilToInt(counter) equals 4.
         if (Mathf.CeilToInt(counter) != prevCount)
         {
            prevCount = Mathf.CeilToInt(counter);

            if (prevCount == continueTimeLimit - 1) { titleTransfer.Activate(); }
         }
      }



      private void OnTimeOut()
      {
         reviveGauge.Deactivate();
      }



      private void OnCancel()
      {
         if (FailureType == "") { FailureType = DralavelAdManager.Instance.GetCrashKey; }

         // Below 15% stage progress the interstitial is skipped and the stage restarts at once.
         if (((ThisStageManager)StageManager.Instance).ProgressRate < .15f)
         {
            AfterAds();
            return;
         }

         SettingsObject<AdManager>.Instance.ShowInterstitialWithKey(FailureType, AfterAds, err => { AfterAds(); });
      }



      private void OnContinue()
      {
         ShowAds();
      }


      private void AfterAds()
      {
         GameManager.Instance.Retry();
      }


      private void ShowAds()
      {
         SettingsObject<AdManager>.Instance.ShowRewardBasedVideo(
            success => { GameManager.Instance.Continue(); },
            err =>
            {
               // A failed video leaves the panel up and just brings the title part back.
               titleTransfer.Activate();
            }
         );
      }

      #endregion
   }
}
