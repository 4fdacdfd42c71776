using System;

namespace HyperCasual.Analytics
{
    /// <summary>
    /// An analytics event: its name and the names and types of its parameters, in order.
    /// </summary>
    public interface IEventKey
    {
        string EventName { get; }
        int ParameterCount { get; }
        string[] ParameterNames { get; }
        Type[] ParameterTypes { get; }
        /// <summary>
        /// Index of the parameter sent where a service takes only one value.
        /// </summary>
        int MainParamIndex { get; }
    }
}
