/*
 * Writes each event as one Debug.Log line, such as "AnalyticsEvent:X, a=1, b=2", and always
 * returns true, so it has no filters and never rejects an event.
 */
using System.Text;
using HyperCasual.Analytics;
using UnityEngine;

namespace HyperCasual.Analytics.Adapters
{
    /// <summary>
    /// AnalyticsAdapter to output to UnityLog
    /// </summary>
    public class UnityLogAnalyticsAdapter : AnalyticsAdapter
    {
        protected internal override bool _SendEvent(IEventKey eventKey, params object[] parameters)
        {
            var builder = new StringBuilder();
            builder.AppendFormat("AnalyticsEvent:{0}", eventKey.EventName);
            for (int i = 0; i < parameters.Length; i++)
            {
                builder.Append(", ");
                builder.AppendFormat("{0}={1}", eventKey.ParameterNames[i], parameters[i]);
            }

            Debug.Log(builder);
            return true;
        }
    }
}
