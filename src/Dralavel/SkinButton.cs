using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// Reports how much of the garage is unlocked.
    /// </summary>
    public class SkinButton : uGUIParts
    {
        [SerializeField]
        private GaragePanel garagePanel;

        /// <summary>
        /// Unlocked cars over all cars; 1 when everything is unlocked (or there is nothing).
        /// </summary>
        public float UnclokRate
        {
            get
            {
                int total = garagePanel.GetTotalItemAmount();
                if (total == 0) { return 1f; }
                return (float)garagePanel.GetTotalUnlockedAmount() / total;
            }
        }
    }
}
