using System;
using System.Globalization;
using UnityEngine;

namespace HyperCasual
{
    /// <summary>
    /// A time span that Unity can serialize, held in seconds. As text it is a number with an
    /// optional unit: "90" or "90s" seconds, "5m" minutes, "12h" hours, "1d" days.
    /// </summary>
    [Serializable]
    public struct UnityTimeSpan
    {
        [SerializeField]
        float value;

        public static readonly UnityTimeSpan Zero = new UnityTimeSpan();

        /// <summary>
        /// The span in seconds.
        /// </summary>
        public float Value { get { return value; } }

        public static UnityTimeSpan CreateFromTotalSeconds(float seconds)
        {
            return new UnityTimeSpan { value = seconds };
        }

        public float ToTotalSeconds() { return value; }

        public TimeSpan ToTimeSpan() { return TimeSpan.FromSeconds(value); }

        public static bool TryParse(string text, out UnityTimeSpan result)
        {
            result = Zero;
            if (string.IsNullOrEmpty(text)) return false;
            text = text.Trim().ToLower();
            if (text.Length == 0) return false;

            // A trailing unit letter is cut off; a bare number is seconds.
            var number = text.Substring(0, text.Length - 1);
            float unit;
            switch (text[text.Length - 1])
            {
                case 's': unit = 1f; break;
                case 'm': unit = 60f; break;
                case 'h': unit = 60f * 60f; break;
                case 'd': unit = 24f * 60f * 60f; break;
                default: unit = 1f; number = text; break;
            }

            float amount;
            if (!float.TryParse(number.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out amount)) return false;
            result = CreateFromTotalSeconds(amount * unit);
            return true;
        }
    }
}
