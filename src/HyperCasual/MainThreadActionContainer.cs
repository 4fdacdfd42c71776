using System;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

namespace HyperCasual
{
    /// <summary>
    /// Runs actions queued from any thread in the next Update on the main thread. SDK callbacks
    /// arrive on their own threads and hand their work over through this.
    /// </summary>
    public class MainThreadActionContainer : SingletonMonoBehaviour<MainThreadActionContainer>
    {
        readonly Queue<Action> actions = new Queue<Action>();

        /// <summary>
        /// Makes the container once, kept across scenes.
        /// </summary>
        public static void CreateInstance()
        {
            if (Instance == null)
            {
                var go = new GameObject(nameof(MainThreadActionContainer));
                DontDestroyOnLoad(go);
                go.AddComponent<MainThreadActionContainer>();
            }
            // The queued ad callbacks schedule their reloads on the detector through the plain
            // singleton accessor, which does not create it, so it is made here too.
            _ = ApplicationStatusDetector.Instance;
        }

        public void AddActionOnUpdate(Action action)
        {
            lock (actions)
            {
                actions.Enqueue(action);
            }
        }

        void Update()
        {
            // Only the actions queued before this frame run now; ones they queue wait a frame.
            Action[] pending;
            lock (actions)
            {
                pending = actions.ToArray();
                actions.Clear();
            }
            foreach (var action in pending)
            {
                action();
            }
        }
    }
}
