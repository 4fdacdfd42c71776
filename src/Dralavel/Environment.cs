using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// A set of models and fonts the scene is built with.
    /// </summary>
    [CreateAssetMenu(menuName = "Dralavel/Create Environment", fileName = "Environment")]
    public class Environment : ScriptableObject
    {
        [System.Serializable]
        public class FontInfo
        {
            public SystemLanguage language;
            public Font font;
        }

        [SerializeField]
        private GameObject truckModel;

        [SerializeField]
        private GameObject trafficSignalModel;

        [SerializeField]
        private List<FontInfo> fontList = new List<FontInfo>();

        public GameObject TruckModel { get { return truckModel; } }
        public GameObject TrafficSignalModel { get { return trafficSignalModel; } }

        public bool HasFont { get { return fontList.Count > 0; } }

        /// <summary>
        /// The font for the language, or null when there is none for it.
        /// </summary>
        public Font GetFont(SystemLanguage language)
        {
            var info = fontList.Find(n => n.language == language);
            return info != null ? info.font : null;
        }
    }
}
