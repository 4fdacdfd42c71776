namespace HyperCasual.Analytics
{
    /// <summary>
    /// Something AnalyticsManager can send events to.
    /// </summary>
    public interface IAdapter
    {
    }
}
