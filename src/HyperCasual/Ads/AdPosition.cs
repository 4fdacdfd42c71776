namespace HyperCasual.Ads
{
    /// <summary>
    /// Where a banner is placed on the screen.
    /// </summary>
    public enum AdPosition
    {
        TopLeft,
        TopCenter,
        TopRight,
        Centered,
        BottomLeft,
        BottomCenter,
        BottomRight,
    }
}
