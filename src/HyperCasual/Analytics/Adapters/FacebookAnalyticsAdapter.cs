/*
 * Turns analytics events into Facebook app events. Known event and parameter names are renamed to
 * Facebook's standard names, booleans become 1 or 0, and a Score parameter also becomes the
 * numeric value to sum. CreateDefault gives the adapter an AllFilter, and the inherited _SendEvent
 * decides which events reach Send.
 */
using System.Collections.Generic;
using Facebook.Unity;
namespace HyperCasual.Analytics.Adapters
{
    public class FacebookAnalyticsAdapter : FilteredAnalyticsAdapter
    {
        /// <summary>
        /// Default Facebook AnalyticsAdapter
        /// </summary>
        /// <returns>FacebookAnalyticsAdapter</returns>
        public static FacebookAnalyticsAdapter CreateDefault()
        {
            var adapter = new FacebookAnalyticsAdapter();
            adapter.AddFilter(new AllFilter());
            return adapter;
        }

        /// <summary>
        /// Event names that have no entry here are sent unchanged, through MapName.
        /// </summary>
        static readonly Dictionary<string, string> EventNameMap = new Dictionary<string, string>
        {
            {DefaultEventKeys.EventName.ClearStageFirst, AppEventName.AchievedLevel},
            {DefaultEventKeys.EventName.PostRateScore, AppEventName.Rated},
            {DefaultEventKeys.EventName.UnlockAchievement, AppEventName.UnlockedAchievement},
            {DefaultEventKeys.EventName.CompleteTutorial, AppEventName.CompletedTutorial},
        };
        /// <summary>
        /// SkinId and AchievementId both map to ContentID, so if one event carried both, the later
        /// one in parameter order would overwrite the earlier in the dictionary.
        /// </summary>
        static readonly Dictionary<string, string> ParameterNameMap = new Dictionary<string, string>
        {
            {DefaultEventKeys.ParameterName.StageName, AppEventParameterName.Level },
            {DefaultEventKeys.ParameterName.SkinId, AppEventParameterName.ContentID },
            {DefaultEventKeys.ParameterName.AchievementId, AppEventParameterName.ContentID },
            {DefaultEventKeys.ParameterName.Success, AppEventParameterName.Success }
        };
        /// <summary>
        /// A parameter listed here is still sent in the dictionary, and its number is also passed
        /// as the valueToSum argument of LogAppEvent.
        /// </summary>
        static readonly HashSet<string> ParamToSum = new HashSet<string>
        {
            DefaultEventKeys.ParameterName.Score
        };

        /// <summary>
        /// Returns the mapped name, or origin itself when the map has no entry for it.
        /// </summary>
        string MapName(Dictionary<string, string> map, string origin)
        {
            if (map.ContainsKey(origin))
            {
                return map[origin];
            }
            return origin;
        }

        protected override void Send(IEventKey eventKey, params object[] parameters)
        {
            var name = MapName(EventNameMap, eventKey.EventName);
            float? valueToSum = null;

            var dic = new Dictionary<string, object>();
            // The loop runs over the supplied values and reads ParameterNames with the same index,
            // so the key must have at least as many names as values passed.
            for (int i = 0; i < parameters.Length; i++)
            {
                var paramName = eventKey.ParameterNames[i];
                var param = parameters[i];
                // For example, Success=true is sent under Facebook's Success name with the value
                // 1.
                if (param is bool)
                {
                    dic[MapName(ParameterNameMap, paramName)] = (bool)param ? 1 : 0;
                }
                else
                {
                    dic[MapName(ParameterNameMap, paramName)] = param;
                }
                // Only int, float and long values are taken, and any other type leaves valueToSum
                // null; if more than one listed parameter appears, the last one wins.
                if (ParamToSum.Contains(paramName))
                {
                    if (param is int)
                    {
                        valueToSum = (int)param;
                    }
                    else if (param is float)
                    {
                        valueToSum = (float)param;
                    }
                    else if (param is long)
                    {
                        valueToSum = (long)param;
                    }
                }
            }
            // Rated events always get a maximum rating of 5; Add would throw if a mapped parameter
            // had already used that key.
            if (name == AppEventName.Rated)
            {
                dic.Add(AppEventParameterName.MaxRatingValue, 5);
            }

            // This call sends only the name; it is reached when no parameters were passed and the
            // event is not Rated.
            if (dic.Count == 0)
            {
                FB.LogAppEvent(name);
            }
            else
            {
                FB.LogAppEvent(name, valueToSum, dic);
            }

        }
    }
}
