// Stand-in for Unity's event types (UnityEngine.Events: UnityAction, UnityEvent), written for this build.
// Listeners run in the order they were added (the scene's first); Invoke runs the listeners present when it
// starts. As in Unity, listeners the scene or a prefab holds (here: added while the host builds the scene or
// a prefab, or targeting an asset's component) are part of the copy Instantiate makes, pointed at the copies
// of their targets; listeners added by running code stay with the original, and only those are removed by
// RemoveListener and RemoveAllListeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable]
        private sealed class Call
        {
            private Object target;
            private Delegate method;

            public Call(Delegate method)
            {
                this.method = method;
                target = method.Target as Object;
            }

            // A copied call whose target was copied with it calls the target's copy.
            public Delegate Current
            {
                get
                {
                    if (target is not null && !ReferenceEquals(target, method.Target))
                    {
                        method = Delegate.CreateDelegate(method.GetType(), target, method.Method);
                    }
                    return method;
                }
            }
        }

        // Listeners the scene or a prefab holds (wired while the host builds them, or on an asset's component):
        // copied with the event. Listeners added by running code are not copied, as in Unity.
        private List<Call> persistentCalls = new List<Call>();
        [NonSerialized]
        private List<Call> runtimeCalls = new List<Call>();

        private List<Call> RuntimeCalls => runtimeCalls ??= new List<Call>();

        private static bool IsSceneWiring(Delegate call)
        {
            return Engine.s_Suppress > 0 || Engine.s_AssetDepth > 0 ||
                   (call.Target is Component c && c.m_GameObject is not null && c.m_GameObject.m_IsAsset);
        }

        protected void AddCall(Delegate call)
        {
            if (call == null) return;
            (IsSceneWiring(call) ? persistentCalls : RuntimeCalls).Add(new Call(call));
        }

        protected void RemoveCall(Delegate call)
        {
            RuntimeCalls.RemoveAll(c => c.Current.Equals(call));
        }

        // The listeners as the invocation starts (scene ones first), so changes made by a listener count from the next one.
        protected Delegate[] GetCalls()
        {
            var all = new List<Delegate>(persistentCalls.Count + RuntimeCalls.Count);
            foreach (var c in persistentCalls) all.Add(c.Current);
            foreach (var c in RuntimeCalls) all.Add(c.Current);
            return all.ToArray();
        }

        public void RemoveAllListeners()
        {
            RuntimeCalls.Clear();
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);

        public void RemoveListener(UnityAction call) => RemoveCall(call);

        public void Invoke()
        {
            foreach (var call in GetCalls()) ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddCall(call);

        public void RemoveListener(UnityAction<T0> call) => RemoveCall(call);

        public void Invoke(T0 arg0)
        {
            foreach (var call in GetCalls()) ((UnityAction<T0>)call)(arg0);
        }
    }
}
