using UnityEngine;
using DG.Tweening;

namespace Dralavel    
{
    /// <summary>
    /// Base for actor providers, with every hook an empty virtual. Activate and Reactivate are
    /// public, but Deactivate is protected so only the actor itself can start it.
    /// </summary>
    public class ActorProvider : MonoBehaviour
    {
        /// <summary>
        /// Should be called by Actor Generator immediately after instantiate
        /// </summary>
        public virtual void Init() {}

        /// <summary>
        /// Receives the other object's Transform; does nothing by default.
        /// </summary>
        public virtual void OnCollideEnter(Transform coll) {}

        /// <summary>
        /// Called from outside object
        /// </summary>
        public virtual void Activate() {}
        
        /// <summary>
        /// Called from inside object
        /// </summary>
        protected virtual void Deactivate() {}
        
        /// <summary>
        /// Called from inside object after Deactivate()
        /// </summary>
        public virtual void Reactivate() {}
        
        /// <summary>
        /// Should be called by player operation observer
        /// </summary>
        public virtual void UpdateOperationState(TouchInfo touchInfo, Vector2 normalizedDistanceToDrag, Vector2 normalizedDistanceToPrevTapPos, float touchTime) {}
    }
}
