using HyperCasual.Analytics;

namespace HyperCasual
{
    /// <summary>
    /// Sends analytics events for in-game items the player obtains.
    /// </summary>
    public class InGameItemLogger
    {
        static InGameItemLogger instance;
        public static InGameItemLogger Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new InGameItemLogger();
                }
                return instance;
            }
        }

        /// <summary>
        /// Logs one skin obtained.
        /// </summary>
        public void GetSkin(string skinId)
        {
            AnalyticsManager.Instance.SendEvent(DefaultEventKeys.GetSkinKey, skinId, 1);
        }
    }
}
