// The analytics, cross-promotion and notification parts: the settings assets the project keeps in Resources and
// the notifications plug-in's manager object, as the Unity editor's asset and scene files would hold them.
using HyperCasual.CrossPromotion;
using HyperCasual.Notification;
using UnityEngine;
using UnityEngine.Video;

namespace Play
{
    internal static class Services
    {
        // Where the promoted apps' impression and click links go: this machine (tests listen here).
        internal const string TrackerAddress = "http://127.0.0.1:48620/";

        // The re-engagement notifications used when the remote config has no "reengagement" entry.
        internal const string ReengagementJson = "{\"notifications\":["
            + "{\"title\":\"Your car is waiting\",\"body\":\"A new level is ready to drive!\",\"delay\":\"1d\",\"time\":\"19:00\",\"repeat\":\"2dx3\",\"badge\":1},"
            + "{\"body\":\"New colours are in the garage.\",\"delay\":\"6h\"}]}";

        public static void Build()
        {
            var apps = ScriptableObject.CreateInstance<CrossPromotionAdSettings>();
            apps.settings.Add(App("Car Game", Application.identifier));
            apps.settings.Add(App("Boat Rush", "com.example.boatrush"));
            apps.settings.Add(App("Sky Jump", "com.example.skyjump"));
            var crossPromotion = ScriptableObject.CreateInstance<CrossPromotionAdManager>();
            Wiring.Set(crossPromotion, "presetCrossPromotionAdSettings", apps);
            Simulation.AddResource(nameof(CrossPromotionAdManager), crossPromotion);

            var reengagement = ScriptableObject.CreateInstance<ReengagementNotificationManager>();
            Wiring.Set(reengagement, "defaultReengagementRemoteConfigJson", ReengagementJson);
            Wiring.Set(reengagement, "showsDebugLog", true);
            Simulation.AddResource(nameof(ReengagementNotificationManager), reengagement);

            new GameObject("UTNotificationsManager").AddComponent<UTNotifications.Manager>();
        }

        private static CrossPromotionAdSetting App(string title, string identifier)
        {
            var name = identifier.Substring(identifier.LastIndexOf('.') + 1);
            return new CrossPromotionAdSetting
            {
                AppTitleText = title,
                AppIdentifier = identifier,
                VideoClip = new VideoClip(name + "_ad", 15, 720, 1280),
                IOSClickLink = TrackerAddress + "click/" + name,
                IOSImpressionLink = TrackerAddress + "impression/" + name,
                AndroidClickLink = TrackerAddress + "click/" + name,
                AndroidImpressionLink = TrackerAddress + "impression/" + name,
            };
        }
    }
}
