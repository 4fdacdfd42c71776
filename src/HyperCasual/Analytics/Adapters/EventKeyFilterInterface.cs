namespace HyperCasual.Analytics.Adapters
{
    /// <summary>
    /// Picks the events an adapter sends.
    /// </summary>
    public interface EventKeyFilter
    {
        bool IsTargetEventKey(IEventKey eventKey);
    }
}
