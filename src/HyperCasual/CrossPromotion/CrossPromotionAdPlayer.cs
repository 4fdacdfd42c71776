/*
 * Drives one cross-promotion slot in the UI: it takes the next ad from CrossPromotionAdManager,
 * shows its title and video, and wires the button to the ad's click link. An analytics event is
 * sent when the video starts, and another when the button is pressed. The impression link is
 * requested once playback begins. Links are chosen by platform and get the advertising id appended
 * when one is known. Show and Hide toggle the whole slot through its CanvasGroup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using HyperCasual.Analytics;

namespace HyperCasual.CrossPromotion
{
    public class CrossPromotionAdPlayer : MonoBehaviour
    {
        [SerializeField]
        Button crossPromotionAdButton;

        [SerializeField]
        UIVideoPlayer uiVideoPlayer;

        [SerializeField]
        Text adTitle;

        [SerializeField]
        CanvasGroup canvasGroup;

        [SerializeField]
        bool playOnStart = true;

        void Start()
        {
            if (playOnStart)
            {
                this.Play();
            }
        }

        /// <summary>
        /// Shows the next promoted app: its title, its video and, once the video starts, its
        /// impression request; a press on the button opens its click link.
        /// </summary>
        public void Play()
        {
            var setting = CrossPromotionAdManager.Instance.GetNextAvailableCrossPromotionAdSetting();
            if (setting == null)
            {
                // No ad is available, so the slot is hidden and neither the button nor the video
                // is set up.
                this.Hide();
                return;
            }

            this.adTitle.text = setting.AppTitleText;
            // Clears the previous ad's handler so repeated Play calls do not stack handlers and
            // open several links per press.
            this.crossPromotionAdButton.onClick.RemoveAllListeners();
            this.crossPromotionAdButton.onClick.AddListener(() =>
            {
                AnalyticsManager.Instance.SendEvent(DefaultEventKeys.ClickCrossPromotionAdKey, setting.AppIdentifier, setting.VideoClip.name);
                Application.OpenURL(this.GetLink(setting.IOSClickLink, setting.AndroidClickLink));
            });
            // The callback runs only after the clip is prepared and playing, so the start event
            // and the impression request are never sent for a clip that never starts.
            this.uiVideoPlayer.Play(setting.VideoClip, () =>
            {
                AnalyticsManager.Instance.SendEvent(DefaultEventKeys.StartCrossPromotionAdKey, setting.AppIdentifier, setting.VideoClip.name);
                StartCoroutine(this.GetRequest(this.GetLink(setting.IOSImpressionLink, setting.AndroidImpressionLink)));
            });
        }

        /// <summary>
        /// The link of this platform, with the advertising id added once it is known.
        /// </summary>
        string GetLink(string iosLink, string androidLink)
        {
            var manager = CrossPromotionAdManager.Instance;
            // Any platform string other than ios, including the empty one used for other
            // platforms, selects the Android link.
            var link = manager.PlatformString == "ios" ? iosLink : androidLink;
            if (string.IsNullOrEmpty(manager.AdvertisingId)) return link;
            // A link that already has a query string gets &advertising_id=<id>; a link without one
            // gets ?advertising_id=<id>.
            return link + (link.Contains("?") ? "&" : "?") + "advertising_id=" + manager.AdvertisingId;
        }

        public void Show()
        {
            // enable canvas group
            this.canvasGroup.alpha = 1f;
            this.canvasGroup.interactable = true;
            this.canvasGroup.blocksRaycasts = true;
        }

        public void Hide()
        {
            // disable canvas group
            this.canvasGroup.alpha = 0f;
            this.canvasGroup.interactable = false;
            this.canvasGroup.blocksRaycasts = false;


        }

        IEnumerator GetRequest(string uri)
        {
            // The using block disposes the request after the response is logged; the result feeds
            // only the log.
            using (UnityWebRequest webRequest = UnityWebRequest.Get(uri))
            {
                // Request and wait for the desired page.
                yield return webRequest.SendWebRequest();

                if (webRequest.isNetworkError)
                {
                    Debug.Log("Error While Sending: " + webRequest.error);
                }
                else
                {
                    Debug.Log("Received: " + webRequest.downloadHandler.text);
                }
            }
        }
    }
}
