/*
 * Sends events to Firebase Analytics under their original names. Each value is converted to a
 * Firebase Parameter according to the type the event key declares for it. Int32, Int64 and Boolean
 * become long values, Single and Double become double, and any other type is sent as its string.
 * CreateDefault adds an AllFilter.
 */
using System;
using Firebase.Analytics;
using HyperCasual.Analytics;
using UnityEngine;
using UnityEngine.Analytics;

namespace HyperCasual.Analytics.Adapters
{
    /// <summary>
    /// Adapter to connect FirebaseAnalytics to AnalyticsClient.
    /// </summary>
    public class FirebaseAnalyticsAdapter : FilteredAnalyticsAdapter
    {
        /// <summary>
        /// Default Firebase AnalyticsAdapter
        /// </summary>
        /// <returns>FirebaseAnalyticsAdapter</returns>
        public static FirebaseAnalyticsAdapter CreateDefault()
        {
            var adapter = new FirebaseAnalyticsAdapter();
            adapter.AddFilter(new AllFilter());
            return adapter;
        }

        protected override void Send(IEventKey eventKey, params object[] parameters)
        {
            // ParameterNames and ParameterTypes are read in step with the supplied values, so both
            // must be at least as long as parameters.
            Parameter[] data = new Parameter[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                data[i] = ToParameter(eventKey.ParameterNames[i], eventKey.ParameterTypes[i], parameters[i]);
            }
            SendEvent(eventKey.EventName, data);
        }

        /// <summary>
        /// The branch follows the declared type t, not the runtime type of p. If they differ, the
        /// unboxing cast throws, for example when Int32 is declared but a long is passed. Examples:
        /// true becomes 1L, and 2.5f becomes 2.5d.
        /// </summary>
        private Parameter ToParameter(string name, Type t, object p)
        {
            if (t == typeof(System.Int32))
            {
                return new Parameter(name, (long)(int)p);
            }
            if (t == typeof(System.Int64))
            {
                return new Parameter(name, (long)p);
            }

            if (t == typeof(System.Single))
            {
                return new Parameter(name, (double)(float)p);
            }
            if (t == typeof(System.Double))
            {
                return new Parameter(name, (double)p);
            }
            if (t == typeof(System.Boolean))
            {
                return new Parameter(name, (long)((bool)p ? 1 : 0));
            }
            // A null p throws here, because ToString is called on it.
            return new Parameter(name, p.ToString());
        }

        private void SendEvent(string name, params Parameter[] parameters)
        {
            FirebaseAnalytics.LogEvent(name, parameters);
        }

    }
}
