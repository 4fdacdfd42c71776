/*
 * Singleton that picks the active color set from a ColorSchema asset; Init wraps the number with
 * modulo, so 5 with three sets selects index 2.
 */
using UnityEngine;
using DG.Tweening;

namespace Dralavel
{
    public class ColorManager : SingletonMonoBehaviour<ColorManager>
    {
        // ScriptableObjects
        [SerializeField] ColorSchema colorSchema = null;

        // Class
        public ColorInfo CurrentColorInfo { get; private set; }

        // Singleton
        protected override void Awake()
        {
            base.Awake();
        }

        public void Init(int num)
        {
            num %= colorSchema.MaxSchemaCount;
            CurrentColorInfo = colorSchema.colorList[num];
        }
    }
}
