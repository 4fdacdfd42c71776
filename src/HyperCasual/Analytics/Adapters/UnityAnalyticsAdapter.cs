/*
 * Sends events to Unity Analytics as custom events. With no parameters only the name is sent;
 * otherwise the values go in a dictionary keyed by the key's parameter names. CreateDefault adds
 * an AllFilter.
 */
using System.Collections.Generic;
using HyperCasual.Analytics;
using UnityEngine;
using UnityEngine.Analytics;

namespace HyperCasual.Analytics.Adapters
{
    /// <summary>
    /// Adapter to connect UnityAnalytics to AnalyticsClient.
    /// </summary>
    public class UnityAnalyticsAdapter : FilteredAnalyticsAdapter
    {
        /// <summary>
        /// Default Unity AnalyticsAdapter
        /// </summary>
        /// <returns>UnityAnalyticsAdapter</returns>
        public static UnityAnalyticsAdapter CreateDefault()
        {
            var adapter = new UnityAnalyticsAdapter();
            adapter.AddFilter(new AllFilter());
            return adapter;
        }


        protected override void Send(IEventKey eventKey, params object[] parameters)
        {
            if (parameters.Length == 0)
            {
                UnityEngine.Analytics.Analytics.CustomEvent(eventKey.EventName);
                return;
            }

            var data = CreateParameters(eventKey, parameters);
            UnityEngine.Analytics.Analytics.CustomEvent(eventKey.EventName, data);
        }

        private Dictionary<string, object> CreateParameters(IEventKey eventKey, params object[] parameters)
        {
            // The loop is bounded by ParameterCount, not parameters.Length. Passing fewer values
            // than that throws, and extra values are silently dropped. A repeated name keeps the
            // later value.
            var dict = new Dictionary<string, object>(eventKey.ParameterCount);
            for (int i = 0; i < eventKey.ParameterCount; i++)
            {
                dict[eventKey.ParameterNames[i]] = parameters[i];
            }
            return dict;
        }
    }
}
