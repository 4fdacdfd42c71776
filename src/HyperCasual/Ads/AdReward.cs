namespace HyperCasual.Ads
{
    /// <summary>
    /// An immutable reward passed to reward handlers. Label and Amount are fixed at construction.
    /// </summary>
    public class AdReward
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AdReward"/> class.
        /// </summary>
        /// <param name="label">Reward name.</param>
        /// <param name="amount">Reward amount.</param>
        public AdReward(string label, float amount)
        {
            this.Label = label;
            this.Amount = amount;
        }
        #endregion

        #region Property

        /// <summary>
        /// Gets reward name.
        /// </summary>
        public string Label { get; private set; }

        /// <summary>
        /// Gets reward number.
        /// </summary>
        public float Amount { get; private set; }
        #endregion
    }
}
