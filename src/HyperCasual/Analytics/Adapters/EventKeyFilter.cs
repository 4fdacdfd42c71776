/*
 * Builds predicates over IEventKey values that decide which analytics events a consumer handles.
 * Leaf filters test a key's parameter count, compare its name against a set, or look the key
 * itself up in a set. NotFilter and AndFilter combine these, and the extension methods give a
 * fluent And/Not syntax over the EventKeyFilter interface.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace HyperCasual.Analytics.Adapters
{
    public static class EventKeyFilterExtensions
    {
        /// <summary>
        /// Both operands pass through AndFilter's flattening, so a.And(b).And(c) yields one
        /// AndFilter holding a, b and c rather than a nested chain.
        /// </summary>
        public static EventKeyFilter And(this EventKeyFilter f1, EventKeyFilter f2)
        {
            return new AndFilter(f1, f2);
        }

        /// <summary>
        /// Unwraps an existing NotFilter instead of wrapping it again, so f.Not().Not() returns the
        /// very instance f.
        /// </summary>
        public static EventKeyFilter Not(this EventKeyFilter f)
        {
            if (f is NotFilter)
            {
                return ((NotFilter)f).Inner;
            }
            return new NotFilter(f);
        }
    }

    public class NotFilter : EventKeyFilter
    {
        EventKeyFilter inner;

        public EventKeyFilter Inner { get { return inner; } }

        public NotFilter(EventKeyFilter inner)
        {
            this.inner = inner;
        }

        public bool IsTargetEventKey(IEventKey eventKey)
        {
            return !inner.IsTargetEventKey(eventKey);
        }
    }

    public class AndFilter : EventKeyFilter
    {
        /// <summary>
        /// Kept flat: any AndFilter given to AddFilter is spliced in rather than stored as a
        /// member.
        /// </summary>
        List<EventKeyFilter> filters = new List<EventKeyFilter>();

        public AndFilter(params EventKeyFilter[] filters)
        {
            foreach (var f in filters) { AddFilter(f); }
        }

        /// <summary>
        /// An AndFilter argument contributes only the members its list holds at this moment, one
        /// level deep; members added to it later are not seen here. Returns this so calls can be
        /// chained.
        /// </summary>
        public AndFilter AddFilter(EventKeyFilter filter)
        {
            if (filter is AndFilter)
            {
                foreach (var f in ((AndFilter)filter).filters)
                {
                    filters.Add(f);
                }
            }
            else
            {
                filters.Add(filter);
            }

            return this;
        }

        /// <summary>
        /// Stops at the first member that rejects the key; with no members it accepts every key.
        /// </summary>
        public bool IsTargetEventKey(IEventKey eventKey)
        {
            foreach (var f in filters)
            {
                if (!f.IsTargetEventKey(eventKey)) return false;
            }
            return true;
        }
    }

    public class AllFilter : EventKeyFilter
    {
        public bool IsTargetEventKey(IEventKey eventKey)
        {
            return true;
        }
    }

    public class ZeroArgFilter : EventKeyFilter
    {
        public bool IsTargetEventKey(IEventKey eventKey)
        {
            return (eventKey.ParameterCount == 0);
        }
    }

    public class OneArgFilter : EventKeyFilter
    {
        public bool IsTargetEventKey(IEventKey eventKey)
        {
            return (eventKey.ParameterCount == 1);
        }
    }

    public class EventNameFilter : EventKeyFilter
    {
        HashSet<string> eventNames;
        /// <summary>
        /// Keeps the caller's set itself rather than a copy, so later changes to that set change
        /// what matches.
        /// </summary>
        public EventNameFilter(HashSet<string> eventNames)
        {
            this.eventNames = eventNames;
        }

        public EventNameFilter(params string[] eventNames)
        {
            this.eventNames = new HashSet<string>();
            foreach(var name in eventNames)
            {
                this.eventNames.Add(name);
            }
        }

        public bool IsTargetEventKey(IEventKey eventKey)
        {
            return eventNames.Contains(eventKey.EventName);
        }
    }

    public class EventKeyListFilter : EventKeyFilter
    {
        HashSet<IEventKey> eventKeys;
        public EventKeyListFilter(HashSet<IEventKey> eventKeys)
        {
            this.eventKeys = eventKeys;
        }

        public EventKeyListFilter(params IEventKey[] eventKeys)
        {
            this.eventKeys = new HashSet<IEventKey>();
            foreach (var key in eventKeys)
            {
                this.eventKeys.Add(key);
            }
        }

        public bool IsTargetEventKey(IEventKey eventKey)
        {
            // The EventKey classes shown don't override Equals or GetHashCode, so for them this
            // matches by instance: a key rebuilt with the same name and parameters is not found.
            return eventKeys.Contains(eventKey);
        }
    }
}
