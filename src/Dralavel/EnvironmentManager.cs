using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// The shared materials of the map and the scene's Environment. UpdateColor paints the
    /// materials with a colour theme.
    /// </summary>
    public class EnvironmentManager : SingletonMonoBehaviour<EnvironmentManager>
    {
        [SerializeField]
        private Material playerRoadMat;

        [SerializeField]
        private Material additionalLineMat;

        [SerializeField]
        private Material sideRoadMat;

        [SerializeField]
        private Material treeMat;

        [SerializeField]
        private Material grassMat;

        [SerializeField]
        private Material deepGroundMat;

        [SerializeField]
        public Environment myEnvironment;

        public Material PlayerRoadMat { get { return playerRoadMat; } }
        public Material AdditionalLineMat { get { return additionalLineMat; } }
        public Material SideRoadMat { get { return sideRoadMat; } }
        public Material TreeMat { get { return treeMat; } }
        public Material GrassMat { get { return grassMat; } }
        public Material DeepGroundMat { get { return deepGroundMat; } }

        /// <summary>
        /// The theme's fog colour, also used for the terrain and the sky.
        /// </summary>
        public Color CurrentColor { get; private set; }

        /// <summary>
        /// Own road, other roads and merge lines take the theme's textures; trees and grass its
        /// colours.
        /// </summary>
        public void UpdateColor(ColorInfo info)
        {
            CurrentColor = info.FogColor;
            treeMat.color = info.TreeColor;
            grassMat.color = info.GrassColor;
            playerRoadMat.mainTexture = info.myRoadTexture;
            sideRoadMat.mainTexture = info.roadTexture;
            additionalLineMat.mainTexture = info.dotRoadTexture;
        }
    }
}
