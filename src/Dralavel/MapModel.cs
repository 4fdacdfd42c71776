using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// The visible and colliding part of a MapObject. Show and Hide switch its renderers and
    /// colliders together, so a hidden model never blocks anything.
    /// </summary>
    public class MapModel : MonoBehaviour
    {
        private MapObject mapObj;
        private List<Renderer> rendererList;

        /// <summary>
        /// The nearest MapObject at or above this model.
        /// </summary>
        public MapObject MapObj
        {
            get
            {
                if (mapObj == null) mapObj = GetComponentInParent<MapObject>();
                return mapObj;
            }
        }

        public List<Renderer> MyRendererList
        {
            get
            {
                if (rendererList == null) rendererList = new List<Renderer>(GetComponentsInChildren<Renderer>(true));
                return rendererList;
            }
        }

        /// <summary>
        /// World size of all renderers together; zero when there is none.
        /// </summary>
        public Vector3 ModelSize
        {
            get
            {
                if (MyRendererList.Count == 0) return Vector3.zero;
                var bounds = MyRendererList[0].bounds;
                for (int i = 1; i < MyRendererList.Count; i++) bounds.Encapsulate(MyRendererList[i].bounds);
                return bounds.size;
            }
        }

        public virtual void Show()
        {
            UpdateRendererEnable(true);
            UpdateCollisionEnable(true);
        }

        public void Hide()
        {
            UpdateRendererEnable(false);
            UpdateCollisionEnable(false);
        }

        /// <summary>
        /// Colliders are looked up each time, since callers add them after this component.
        /// </summary>
        public void UpdateCollisionEnable(bool isEnable)
        {
            foreach (var coll in GetComponentsInChildren<Collider>(true)) coll.enabled = isEnable;
        }

        public void UpdateScale(Vector3 scale)
        {
            transform.localScale = scale;
        }

        /// <summary>
        /// Uses each renderer's own material instance, so models sharing the asset keep theirs.
        /// </summary>
        public void UpdateMaterialTexture(Texture tex)
        {
            for (int i = 0; i < MyRendererList.Count; i++) MyRendererList[i].material.mainTexture = tex;
        }

        private void UpdateRendererEnable(bool isEnable)
        {
            for (int i = 0; i < MyRendererList.Count; i++) MyRendererList[i].enabled = isEnable;
        }
    }
}
