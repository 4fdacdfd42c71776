/*
 * Forwards an event name and at most one value, the one at the key's MainParamIndex, as a string
 * to the Tenjin service held by AnalyticsServices.Instance. The parameterless constructor adds no
 * filter, so the inherited _SendEvent rejects every event until filters are added. The acceptKeys
 * constructor filters by a list of keys, and CreateDefault filters by event name.
 */
using System.Collections.Generic;
using HyperCasual.Analytics;
using UnityEngine;

namespace HyperCasual.Analytics.Adapters
{
    /// <summary>
    /// Adapter to connect Tenjin to AnalyticsClient.
    /// You can control the EventKey sent by "acceptKeys" in the constructor.
    /// </summary>
    public class TenjinAdapter : FilteredAnalyticsAdapter
    {

        public TenjinAdapter()
        {
        }

        public TenjinAdapter(params IEventKey[] acceptKeys)
        {
            AddFilter(new EventKeyListFilter(acceptKeys));
        }

        /// <summary>
        /// Default Tenjin AnalyticsAdapter
        /// </summary>
        /// <returns>TenjinAdapter</returns>
        public static TenjinAdapter CreateDefault()
        {
            // Lets through only the best-score, achievement-unlock and first-stage-clear events.
            var eventNameFilter = new EventNameFilter(new HashSet<string>
            {
                DefaultEventKeys.EventName.PostBestScore,
                DefaultEventKeys.EventName.UnlockAchievement,
                DefaultEventKeys.EventName.ClearStageFirst,
            });
            var adapter = new TenjinAdapter();
            adapter.AddFilter(eventNameFilter);
            return adapter;
        }

        protected override void Send(IEventKey eventKey, params object[] parameters)
        {
            // The service is looked up again on each send instead of being stored.
            var tenjin = AnalyticsServices.Instance.TenjinService;
            if (parameters.Length == 0)
            {
                tenjin.SendEvent(eventKey.EventName);
            }
            else
            {
                // MainParamIndex must be a valid index into parameters; all other values are
                // dropped.
                tenjin.SendEvent(eventKey.EventName, parameters[eventKey.MainParamIndex].ToString());
            }
        }
    }
}
