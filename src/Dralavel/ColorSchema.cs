/*
 * Defines a ScriptableObject asset, created from the asset menu, that holds a list of color sets,
 * together with the serializable ColorInfo set itself: a background gradient, fog, tree and grass
 * colors, and three road textures. MaxSchemaCount is the list length, which ColorManager uses to
 * wrap its index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    [CreateAssetMenu(menuName="Dralavel/Create ColorSchema",fileName="ColorSchema")]
    public class ColorSchema : ScriptableObject
    {
        /// <summary>
        /// The header names the seven ColorInfo fields in declaration order for the one-line
        /// inspector row.
        /// </summary>
        [Header("背景 | fog色 | 木色 | 草色 | 自分道texture | 敵道texture | 合流線texture")]
        [OneLine.OneLine]
        public List<ColorInfo> colorList;
        public int MaxSchemaCount { get { return colorList.Count; } }
    }

    [System.Serializable]
    public class ColorInfo
    {
        [SerializeField] Gradient background;
        [SerializeField] Color fogColor;
        [SerializeField] Color treeColor;
        [SerializeField] Color grassColor;
        [SerializeField] public Texture myRoadTexture;
        [SerializeField] public Texture roadTexture;
        [SerializeField] public Texture dotRoadTexture;
        public Gradient Background { get { return background; } }
        public Color FogColor { get { return fogColor; } }
        public Color TreeColor { get { return treeColor; } }
        public Color GrassColor { get { return grassColor; } }
    }
}
