using System;
using UniRx;
using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// 参照先はここ
    /// 変数字体をstaticにしてもいいのかも？
    /// </summary>
    public class Config : SingletonMonoBehaviour<Config>
    {
        // Get, Set
        public bool CanPlayVibration { get; set; }
        /// <summary>
        /// Vibration is on from the start; sound is false until something sets it.
        /// </summary>
        public bool CanPlaySound { get; set; }

        protected override void Awake()
        {
            base.Awake();
            SetParent(GameStructure.Type.Common);

            CanPlayVibration = true;
        }
    }
}
