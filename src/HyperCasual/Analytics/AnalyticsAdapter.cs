namespace HyperCasual.Analytics
{
    /// <summary>
    /// Sends events to one analytics service. The typed SendEvent overloads make the parameters
    /// match the key; every overload ends in _SendEvent, which returns whether the event was sent.
    /// </summary>
    public abstract class AnalyticsAdapter : IAdapter
    {
        protected internal abstract bool _SendEvent(IEventKey eventKey, params object[] parameters);

        public bool SendEvent(EventKey eventKey)
        {
            return _SendEvent(eventKey);
        }

        public bool SendEvent<T>(EventKey<T> eventKey, T param1)
        {
            return _SendEvent(eventKey, param1);
        }

        public bool SendEvent<T, T2>(EventKey<T, T2> eventKey, T param1, T2 param2)
        {
            return _SendEvent(eventKey, param1, param2);
        }

        public bool SendEvent<T, T2, T3>(EventKey<T, T2, T3> eventKey, T param1, T2 param2, T3 param3)
        {
            return _SendEvent(eventKey, param1, param2, param3);
        }

        public bool SendEvent<T, T2, T3, T4>(EventKey<T, T2, T3, T4> eventKey, T param1, T2 param2, T3 param3, T4 param4)
        {
            return _SendEvent(eventKey, param1, param2, param3, param4);
        }

        public bool SendEvent<T, T2, T3, T4, T5, T6, T7>(EventKey<T, T2, T3, T4, T5, T6, T7> eventKey, T param1, T2 param2, T3 param3, T4 param4, T5 param5, T6 param6, T7 param7)
        {
            return _SendEvent(eventKey, param1, param2, param3, param4, param5, param6, param7);
        }
    }
}
