/*
 * Component holding an actor's State, which anyone can read but only subclasses can set; its
 * lifecycle hooks are empty virtual methods for derived classes to fill in.
 */
using DG.Tweening;
using UnityEngine;

namespace Dralavel    
{
    public class ActorState : MonoBehaviour
    {
        public enum State : int
        {
            /// <summary>
            /// Won't check collider
            /// </summary>
            Ignore,

            /// <summary>
            /// Push If Crash, Push by player operation
            /// </summary>
            Operational,

            Goal
        }

        /// <summary>
        /// new State() gives the enum's zero value, Ignore, so a fresh actor starts out ignored
        /// until a subclass changes it.
        /// </summary>
        [SerializeField, ReadOnly]
        State myState = new State();
        public State MyState
        {
            get => myState;
            protected set => myState = value;
        }

        public virtual void Init() {}
        protected virtual void Activate() {}
        protected virtual void Deactivate() {}
        public virtual void Reactivate() {}
    }
}
