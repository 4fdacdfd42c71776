using UnityEngine;

namespace HyperCasual.Store.Rate
{
    /// <summary>
    /// Asks the player to rate the game by opening its page in the store app.
    /// </summary>
    public class RateManager : SettingsObject<RateManager>
    {
        public void ShowRateDialog()
        {
            Application.OpenURL("market://details?id=" + Application.identifier);
        }
    }
}
