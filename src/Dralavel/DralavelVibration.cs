using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// Vibrates the device when Config allows it. The device gives a single fixed pulse, so every
    /// strength uses it.
    /// </summary>
    public class DralavelVibration : SingletonMonoBehaviour<DralavelVibration>
    {
        public void LightVibrate()
        {
            Vibrate();
        }

        public void MediumVibrate()
        {
            Vibrate();
        }

        public void HeavyVibrate()
        {
            Vibrate();
        }

        private void Vibrate()
        {
            var config = Config.Instance;
            if (config != null && !config.CanPlayVibration) { return; }
            Handheld.Vibrate();
        }
    }
}
