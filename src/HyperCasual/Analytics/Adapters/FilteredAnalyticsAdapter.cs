using System.Collections.Generic;
using HyperCasual.Analytics;
using UnityEngine;

namespace HyperCasual.Analytics.Adapters
{
    /// <summary>
    /// Generic AnalyticsAdapter for sending specific events.
    /// EventKey can be selected by multiple filters.
    /// If the EventKey is unknown, it is ignored.
    /// </summary>
    public abstract class FilteredAnalyticsAdapter : AnalyticsAdapter
    {
        /// <summary>
        /// Specific events and parameters are passed to specific services.
        /// </summary>
        /// <param name="eventKey">EventKey</param>
        /// <param name="parameters">Parameters</param>
        protected abstract void Send(IEventKey eventKey, params object[] parameters);

        /// <summary>
        /// Public and replaced by reference in the constructor, so changes to the passed list
        /// affect this adapter.
        /// </summary>
        public List<EventKeyFilter> filters = new List<EventKeyFilter>();

        public FilteredAnalyticsAdapter()
        {
        }

        public FilteredAnalyticsAdapter(List<EventKeyFilter> filters)
        {
            this.filters = filters;
        }

        /// <summary>
        /// Add EventKeyFilters.
        /// </summary>
        /// <param name="filters">EventKeyFilter group to add</param>
        public void AddFilter(params EventKeyFilter[] filters)
        {
            this.filters.AddRange(filters);
        }

        /// <summary>
        /// Sends at most once per event, however many filters match; the first match wins. Returns
        /// false when no filter accepts the key or the list is empty.
        /// </summary>
        protected internal override bool _SendEvent(IEventKey eventKey, params object[] parameters)
        {
            foreach (var filter in filters)
            {
                if (filter.IsTargetEventKey(eventKey))
                {
                    Send(eventKey, parameters);
                    return true;
                }
            }

            return false;
        }
    }
}
