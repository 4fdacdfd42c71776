namespace HyperCasual.Ads
{
    /// <summary>
    /// Static util class for converting AdMediationType to other type.
    /// </summary>
    public static class AdMediationTypeConverter
    {
        /// <summary>
        /// Convert to AdMediationType enum from string.
        /// </summary>
        /// <param name="str">String to convert.</param>
        /// <returns>AdMediationType enum.</returns>
        public static AdMediationType ConvertToAdMediationType(this string str)
        {
            // Case, spaces, underscores and hyphens are ignored. For example, "Applovin_Max"
            // becomes "applovinmax" and matches ApplovinMax. A null str throws here.
            str = str.ToLower().Replace(" ", string.Empty)
                .Replace("_", string.Empty)
                .Replace("-", string.Empty);

            if (str == AdMediationType.MopubWaterfall.ToString().ToLower())
            {
                return AdMediationType.MopubWaterfall;
            }
            else if (str == AdMediationType.ApplovinMax.ToString().ToLower())
            {
                return AdMediationType.ApplovinMax;
            }

            // Unknown or empty input falls back to MopubWaterfall rather than failing.
            return AdMediationType.MopubWaterfall;
        }
    }
}
