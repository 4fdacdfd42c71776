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
        /// Both flags are false until something sets them.
        /// </summary>
        public bool CanPlaySound { get; set; }

        protected override void Awake()
        {
            base.Awake();
            SetParent(GameStructure.Type.Common);

            
        }
    }
}
