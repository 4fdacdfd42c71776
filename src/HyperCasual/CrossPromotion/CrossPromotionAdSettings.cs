/*
 * An asset listing the apps to cross-promote. Each entry holds the title, identifier, video and
 * per-platform click and impression links that CrossPromotionAdManager and CrossPromotionAdPlayer
 * read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

namespace HyperCasual.CrossPromotion
{
    [CreateAssetMenu(menuName = "HyperCasual/Create CrossPromotionAdSettings")]
    public class CrossPromotionAdSettings : ScriptableObject
    {
        public List<CrossPromotionAdSetting> settings = new List<CrossPromotionAdSetting>();
    }

    /// <summary>
    /// Detail cross promotion ad setting
    /// </summary>
    [System.Serializable]
    public class CrossPromotionAdSetting
    {
        public string AppTitleText;
        /// <summary>
        /// Compared with Application.identifier so the running app is left out of its own rotation.
        /// </summary>
        public string AppIdentifier;
        public VideoClip VideoClip;
        public string IOSClickLink;
        public string IOSImpressionLink;
        public string AndroidClickLink;
        public string AndroidImpressionLink;
    }
}
