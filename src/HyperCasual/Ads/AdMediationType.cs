namespace HyperCasual.Ads
{
    /// <summary>
    /// Ad mediation to route ads through. The names are matched as text by AdMediationTypeConverter.
    /// </summary>
    public enum AdMediationType
    {
        MopubWaterfall,
        ApplovinMax,
    }
}
