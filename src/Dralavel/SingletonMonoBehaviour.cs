using UnityEngine;

namespace Dralavel
{
    /// <summary>
    /// One instance per type in the scene. Instance is found lazily, so it can be read in another
    /// object's Awake before this one has woken.
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                // A destroyed instance compares equal to null, so a new scene finds its own.
                if (instance == null) { instance = FindObjectOfType<T>(); }
                return instance;
            }
        }

        protected virtual void Awake()
        {
            if (instance == null) { instance = this as T; }
        }

        /// <summary>
        /// Moves this object under the root object named after the type, creating the root when
        /// there is none.
        /// </summary>
        protected void SetParent(GameStructure.Type type)
        {
            var root = GameObject.Find(type.ToString());
            if (root == null) { root = new GameObject(type.ToString()); }
            transform.SetParent(root.transform, true);
        }
    }

    /// <summary>
    /// Root objects the scene's singletons are grouped under.
    /// </summary>
    public static class GameStructure
    {
        public enum Type
        {
            Common,
            Manager
        }
    }
}
