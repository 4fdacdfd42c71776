using UnityEngine;
using DG.Tweening;

namespace Dralavel    
{
    /// <summary>
    /// Base for movement components. Every hook is an empty virtual, so all behaviour comes from
    /// subclasses overriding them.
    /// </summary>
    public class ActorMover : MonoBehaviour
    {
        /// <summary>
        /// Should be called by ActorProvider on Init()
        /// </summary>
        public virtual void Init() {}

        /// <summary>
        /// Should be called by ActorProvider on Deactivate()
        /// </summary>
        protected virtual void Deactivate() {}
        
        /// <summary>
        /// Should be called by ActorProvider on Reactivate()
        /// </summary>
        protected virtual void Reactivate() {}

        /// <summary>
        /// Should be called by PlayerOperationObserver or ActorProvider
        /// </summary>
        public virtual void UpdateUpdateOperationState(TouchInfo touchInfo, Vector2 normalizedDistanceToDrag, Vector2 normalizedDistanceToPrevTapPos, float touchTime) {}
    }
}
