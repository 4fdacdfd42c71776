using UnityEngine;

namespace HyperCasual
{
    /// <summary>
    /// Settings asset reached as a singleton. The asset is loaded from Resources under the type's
    /// name; without one, a default instance is made once, so Instance is never null.
    /// </summary>
    public abstract class SettingsObject<T> : ScriptableObject where T : SettingsObject<T>
    {
        static T defaultInstance;

        public static T Instance
        {
            get
            {
                var asset = Resources.Load<T>(typeof(T).Name);
                if (asset != null) return asset;
                if (defaultInstance == null) defaultInstance = CreateInstance<T>();
                return defaultInstance;
            }
        }

        /// <summary>
        /// True when the project holds the settings asset, not just the default instance.
        /// </summary>
        public static bool Exists()
        {
            return Resources.Load<T>(typeof(T).Name) != null;
        }

        public bool IsInitialized { get; protected set; }
    }
}
