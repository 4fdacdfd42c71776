// Sets serialized fields the way the Unity editor's scene and prefab files would.
using System;
using System.Reflection;
using UnityEngine;

namespace Play
{
    internal static class Wiring
    {
        /// <summary>
        /// DeclaredOnly limits each GetField call to one type, so Set climbs the hierarchy itself;
        /// this is how private fields of base classes are reached.
        /// </summary>
        private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        /// <summary>
        /// The first type up the chain that declares the name wins, so a derived field hides a base
        /// field of the same name; if none declares it, MissingFieldException names the runtime
        /// type.
        /// </summary>
        public static void Set(object target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, Fields);
                if (info == null) continue;
                info.SetValue(target, value);
                return;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>
        /// Fields are set in the given order after AddComponent returns, so on an active object
        /// Awake sees defaults; a name given twice keeps its last value.
        /// </summary>
        public static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
        {
            var component = go.AddComponent<T>();
            foreach (var (field, value) in fields) Set(component, field, value);
            return component;
        }
    }
}
