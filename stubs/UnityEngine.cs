// Stand-in for the Unity engine's core (UnityEngine), written for this build: the object model (Object,
// GameObject, Component, Transform, RectTransform, Behaviour, MonoBehaviour, ScriptableObject), the player
// loop with its messages and coroutines on simulated time, Time, Input, PlayerPrefs, Application, Screen,
// Debug, Resources, LayerMask, attributes and small core types. Host-only API lives in Simulation.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8,
        DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum Space { World = 0, Self = 1 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum ScreenOrientation
    {
        Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5,
        Landscape = 3
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum SystemLanguage
    {
        Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
        Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
        Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
        Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
        Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
        Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
    }

    // ---------------------------------------------------------------- attributes

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public abstract class PropertyAttribute : Attribute
    {
        public int order { get; set; }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min;
        public readonly float max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public sealed class MultilineAttribute : PropertyAttribute
    {
        public readonly int lines;
        public MultilineAttribute() { lines = 3; }
        public MultilineAttribute(int lines) { this.lines = lines; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;
        public Type m_Type2;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
        public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
        public int order { get; set; }
    }

    // ---------------------------------------------------------------- Object

    public class Object
    {
        private static int s_NextInstanceId;
        internal readonly int m_InstanceID = System.Threading.Interlocked.Increment(ref s_NextInstanceId);
        internal string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_DestroyQueued;

        public string name
        {
            get => this is Component c ? (c.m_GameObject is null ? "" : c.m_GameObject.m_Name) : m_Name;
            set
            {
                if (this is Component c) { if (c.m_GameObject is not null) c.m_GameObject.m_Name = value; }
                else m_Name = value;
            }
        }

        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => m_InstanceID;
        public override int GetHashCode() => m_InstanceID;
        public override bool Equals(object other) => other is Object o ? this == o : other is null && m_Destroyed;
        public override string ToString() => m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";

        // Unity's fake null: a destroyed object compares equal to null and is false.
        public static implicit operator bool(Object exists) => exists is not null && !exists.m_Destroyed;
        public static bool operator ==(Object x, Object y)
        {
            if (x is null) return y is null || y.m_Destroyed;
            if (y is null) return x.m_Destroyed;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (obj is null || obj.m_Destroyed) return;
            if (t > 0f) Engine.s_DelayedDestroy.Add((obj, Time.s_Time + t));
            else if (!obj.m_DestroyQueued)
            {
                obj.m_DestroyQueued = true;
                Engine.s_DestroyQueue.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);
        /// <summary>
        /// DestroyImmediate ignores allowDestroyingAssets here and destroys any object it is given,
        /// including prefab GameObjects built with Simulation.Prefab. Unity refuses to destroy an
        /// asset unless that flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (go is null) return;
            // Scenes are never unloaded here, so a root object already outlives every scene load.
            if (go.m_Transform.m_Parent is not null)
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
        }

        public static Object Instantiate(Object original) => Engine.Instantiate(original, null, false, null, null);
        public static Object Instantiate(Object original, Transform parent) => Engine.Instantiate(original, parent, false, null, null);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => Engine.Instantiate(original, parent, instantiateInWorldSpace, null, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, null, false, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Engine.Instantiate(original, parent, false, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Instantiate(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Instantiate(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Engine.Instantiate(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Instantiate(original, null, false, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Engine.Instantiate(original, parent, false, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => (T)Engine.FindFirst(typeof(T), false);
        public static Object FindObjectOfType(Type type) => Engine.FindFirst(type, false);

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = Engine.FindAll(typeof(T), false);
            var result = new T[found.Count];
            for (int i = 0; i < result.Length; i++) result[i] = (T)found[i];
            return result;
        }
        public static Object[] FindObjectsOfType(Type type) => Engine.FindAll(type, false).ToArray();
    }

    // ---------------------------------------------------------------- GameObject

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>(4);
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_ActiveInHierarchy = true;
        internal bool m_IsAsset;
        private string m_Tag = "Untagged";
        private int m_Layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            m_Name = name ?? "";
            m_IsAsset = Engine.s_AssetDepth > 0;
            m_Transform = new Transform { m_GameObject = this };
            m_Components.Add(m_Transform);
            Engine.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveInHierarchy && !m_Destroyed;

        public string tag
        {
            get => m_Tag;
            // Any string is accepted as a tag here. Unity accepts only tags defined in the
            // project's tag list and reports an error for any other.
            set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        public int layer
        {
            get => m_Layer;
            set
            {
                if (value < 0 || value > 31) { Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]"); return; }
                m_Layer = value;
            }
        }

        /// <summary>
        /// CompareTag here only compares strings, so a tag that is not defined just gives false.
        /// Unity logs an error for a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) => m_Tag == tag;

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            m_ActiveSelf = value;
            Engine.UpdateActive(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType is null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform)) Engine.MakeRectTransform(this);
                return m_Transform;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var required in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                {
                    if (required is null || GetComponent(required) is not null) continue;
                    AddComponent(required);
                }
            }
            var c = Engine.CreateComponent(componentType, this);
            Engine.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>()
        {
            var list = m_Components;
            for (int i = 0; i < list.Count; i++)
                if (list[i] is T t && !list[i].m_Destroyed) return t;
            return default;
        }

        public Component GetComponent(Type type)
        {
            var list = m_Components;
            for (int i = 0; i < list.Count; i++)
                if (type.IsInstanceOfType(list[i]) && !list[i].m_Destroyed) return list[i];
            return null;
        }

        public T[] GetComponents<T>()
        {
            var result = new List<T>();
            foreach (var c in m_Components)
                if (c is T t && !c.m_Destroyed) result.Add(t);
            return result.ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            var result = new List<Component>();
            foreach (var c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) result.Add(c);
            return result.ToArray();
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default;
            var own = GetComponent<T>();
            if (own is not null) return own;
            foreach (var child in m_Transform.m_Children)
            {
                var found = child.m_GameObject.GetComponentInChildren<T>(includeInactive);
                if (found is not null) return found;
            }
            return default;
        }
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return null;
            var own = GetComponent(type);
            if (own is not null) return own;
            foreach (var child in m_Transform.m_Children)
            {
                var found = child.m_GameObject.GetComponentInChildren(type, includeInactive);
                if (found is not null) return found;
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            CollectInChildren(result, includeInactive);
            return result.ToArray();
        }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            var result = new List<Component>();
            CollectInChildren(result, includeInactive);
            return result.FindAll(type.IsInstanceOfType).ToArray();
        }

        private void CollectInChildren<T>(List<T> result, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return;
            foreach (var c in m_Components)
                if (c is T t && !c.m_Destroyed) result.Add(t);
            foreach (var child in m_Transform.m_Children) child.m_GameObject.CollectInChildren(result, includeInactive);
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive)
        {
            for (var t = m_Transform; t is not null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
                var found = t.m_GameObject.GetComponent<T>();
                if (found is not null) return found;
            }
            return default;
        }
        public Component GetComponentInParent(Type type)
        {
            for (var t = m_Transform; t is not null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                var found = t.m_GameObject.GetComponent(type);
                if (found is not null) return found;
            }
            return null;
        }

        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var result = new List<T>();
            for (var t = m_Transform; t is not null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
                foreach (var c in t.m_GameObject.m_Components)
                    if (c is T x && !c.m_Destroyed) result.Add(x);
            }
            return result.ToArray();
        }

        public void SendMessage(string methodName) => Engine.SendMessage(this, methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => Engine.SendMessage(this, methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => Engine.SendMessage(this, methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => Engine.SendMessage(this, methodName, null, options);

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name[0] == '/';
            var parts = name.Trim('/').Split('/');
            foreach (var go in Engine.s_SceneObjects)
            {
                if (go.m_Destroyed || !go.m_ActiveInHierarchy || go.m_Name != parts[parts.Length - 1]) continue;
                var t = go.m_Transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.m_Parent;
                    match = t is not null && t.m_GameObject.m_Name == parts[i];
                }
                if (match && (!rooted || t.m_Parent is null)) return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in Engine.s_SceneObjects)
                if (!go.m_Destroyed && go.m_ActiveInHierarchy && go.m_Tag == tag) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var result = new List<GameObject>();
            foreach (var go in Engine.s_SceneObjects)
                if (!go.m_Destroyed && go.m_ActiveInHierarchy && go.m_Tag == tag) result.Add(go);
            return result.ToArray();
        }
    }

    // ---------------------------------------------------------------- Component, Behaviour, MonoBehaviour

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject?.m_Transform;

        public string tag
        {
            get => m_GameObject.tag;
            set => m_GameObject.tag = value;
        }

        public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
        public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
        public Component[] GetComponents(Type type) => m_GameObject.GetComponents(type);
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type) => m_GameObject.GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) => m_GameObject.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => m_GameObject.GetComponentsInChildren(type, includeInactive);
        public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => m_GameObject.GetComponentInParent<T>(includeInactive);
        public Component GetComponentInParent(Type type) => m_GameObject.GetComponentInParent(type);
        public T[] GetComponentsInParent<T>() => m_GameObject.GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => m_GameObject.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName) => m_GameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => m_GameObject.SendMessage(methodName, value);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => m_GameObject.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => m_GameObject.SendMessage(methodName, options);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject is not null && m_GameObject.activeInHierarchy && !m_GameObject.m_IsAsset;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_EnabledCalled;
        internal int m_AddedFrame;
        internal Action m_FixedUpdate;
        internal Action m_Update;
        internal Action m_LateUpdate;
        internal Action m_OnGUI;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine is null)
            {
                Debug.LogError("StartCoroutine: the routine is null.");
                return null;
            }
            if (m_Destroyed || m_GameObject is null || !m_GameObject.activeInHierarchy || m_GameObject.m_IsAsset)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            Engine.s_Coroutines.Add(co);
            Engine.Step(co);
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine is not null && routine.m_Owner == (object)this) Engine.Stop(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            if (routine is null) return;
            foreach (var co in m_Coroutines.ToArray())
                if (ReferenceEquals(co.m_Routine, routine)) Engine.Stop(co);
        }

        public void StopAllCoroutines()
        {
            foreach (var co in m_Coroutines.ToArray()) Engine.Stop(co);
        }

        public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, 0f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate);

        public void CancelInvoke()
        {
            foreach (var e in Engine.s_Invokes)
                if (e.owner == (object)this) e.cancelled = true;
        }

        public void CancelInvoke(string methodName)
        {
            foreach (var e in Engine.s_Invokes)
                if (e.owner == (object)this && e.method == methodName) e.cancelled = true;
        }

        public bool IsInvoking() => Engine.s_Invokes.Exists(e => e.owner == (object)this && !e.cancelled);
        public bool IsInvoking(string methodName) => Engine.s_Invokes.Exists(e => e.owner == (object)this && !e.cancelled && e.method == methodName);

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type is null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Instance of " + type + " couldn't be created because it is not a ScriptableObject type or is abstract.");
                return null;
            }
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            SerializationRules.FillDefaults(so);
            Engine.AwakeScriptable(so);
            return so;
        }
    }

    // ---------------------------------------------------------------- Transform

    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();

        protected internal Transform() { }

        public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
        public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = Quaternion.Normalize(value); }
        public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

        public Vector3 position
        {
            get => m_Parent is null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = m_Parent is null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get
            {
                var q = m_LocalRotation;
                for (var t = m_Parent; t is not null; t = t.m_Parent) q = t.m_LocalRotation * q;
                return q;
            }
            set => localRotation = m_Parent is null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

        public Vector3 lossyScale
        {
            get
            {
                var s = m_LocalScale;
                for (var t = m_Parent; t is not null; t = t.m_Parent) s = Vector3.Scale(t.m_LocalScale, s);
                return s;
            }
        }

        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
        public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var m = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
                return m_Parent is null ? m : m_Parent.localToWorldMatrix * m;
            }
        }
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 TransformPoint(Vector3 position)
        {
            for (var t = this; t is not null; t = t.m_Parent)
                position = t.m_LocalPosition + t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, position);
            return position;
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            if (m_Parent is not null) position = m_Parent.InverseTransformPoint(position);
            return DivideScale(Quaternion.Inverse(m_LocalRotation) * (position - m_LocalPosition), m_LocalScale);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        public Vector3 TransformVector(Vector3 vector)
        {
            for (var t = this; t is not null; t = t.m_Parent)
                vector = t.m_LocalRotation * Vector3.Scale(t.m_LocalScale, vector);
            return vector;
        }

        public Vector3 InverseTransformVector(Vector3 vector)
        {
            if (m_Parent is not null) vector = m_Parent.InverseTransformVector(vector);
            return DivideScale(Quaternion.Inverse(m_LocalRotation) * vector, m_LocalScale);
        }

        private static Vector3 DivideScale(Vector3 v, Vector3 s) =>
            new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);

        public void Translate(Vector3 translation) => Translate(translation, Space.Self);
        public void Translate(Vector3 translation, Space relativeTo)
        {
            if (relativeTo == Space.World) position += translation;
            else position += TransformDirection(translation);
        }
        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z), Space.Self);
        public void Translate(float x, float y, float z, Space relativeTo) => Translate(new Vector3(x, y, z), relativeTo);

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) => Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);
        public void Rotate(Vector3 axis, float angle) => Rotate(axis, angle, Space.Self);
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(dir, worldUp);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value, true);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, m_Parent)) return;
            for (var t = parent; t is not null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot parent '" + name + "' to itself or to one of its children.");
                    return;
                }
            }
            Vector3 pos = default, scale = default;
            Quaternion rot = default;
            if (worldPositionStays) { pos = position; rot = rotation; scale = lossyScale; }
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            parent?.m_Children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                m_LocalScale = parent is null ? scale : DivideScale(scale, parent.lossyScale);
            }
            Engine.UpdateActive(m_GameObject);
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.m_Parent is not null) t = t.m_Parent;
                return t;
            }
        }

        public int childCount => m_Children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }

        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.m_Children)
                    if (c.m_GameObject.m_Name == part) { next = c; break; }
                if (next is null) return null;
                t = next;
            }
            return t;
        }

        public int GetSiblingIndex()
        {
            if (m_Parent is not null) return m_Parent.m_Children.IndexOf(this);
            int i = 0;
            foreach (var go in Engine.s_SceneObjects)
            {
                if (ReferenceEquals(go, m_GameObject)) return i;
                if (!go.m_Destroyed && go.m_Transform.m_Parent is null) i++;
            }
            return 0;
        }

        public void SetSiblingIndex(int index)
        {
            // SetSiblingIndex leaves a root object where it is in this stub, so SetAsFirstSibling
            // and SetAsLastSibling do nothing on roots. Unity reorders root GameObjects within
            // their scene.
            if (m_Parent is null) return;
            var list = m_Parent.m_Children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void DetachChildren()
        {
            foreach (var c in m_Children.ToArray()) c.SetParent(null, true);
        }

        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);
        internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get => m_AnchorMin; set => m_AnchorMin = value; }
        public Vector2 anchorMax { get => m_AnchorMax; set => m_AnchorMax = value; }
        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }

        // The anchored position is kept as the local position (anchors and pivot meet at the parent's centre).
        public Vector2 anchoredPosition
        {
            get => new Vector2(m_LocalPosition.x, m_LocalPosition.y);
            set => m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z);
        }

        public Vector3 anchoredPosition3D { get => m_LocalPosition; set => m_LocalPosition = value; }

        public Rect rect
        {
            get
            {
                var parentSize = m_Parent is RectTransform p ? p.rect.size : Vector2.zero;
                var size = m_SizeDelta + Vector2.Scale(parentSize, m_AnchorMax - m_AnchorMin);
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    // ---------------------------------------------------------------- coroutines and yield instructions

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, FixedUpdate, Coroutine, Async }

        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly List<IEnumerator> m_Stack = new List<IEnumerator>(2);
        internal Wait m_Wait;
        internal int m_YieldFrame;
        internal double m_ResumeAt;
        internal AsyncOperation m_Async;
        internal bool m_Done;
        internal List<Coroutine> m_Waiters;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Routine = routine;
            m_Stack.Add(routine);
        }
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        private readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double m_WaitUntil = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                // Real time here is the simulated unscaled time, which moves forward only when
                // Simulation.Frame or Simulation.Run runs a frame. In Unity it is wall-clock time
                // since startup, so this wait never ends while no frames are stepped.
                if (m_WaitUntil < 0) m_WaitUntil = Time.s_UnscaledTime + waitTime;
                if (Time.s_UnscaledTime + Engine.TimeEpsilon < m_WaitUntil) return true;
                m_WaitUntil = -1;
                return false;
            }
        }

        public override void Reset() { m_WaitUntil = -1; }
    }

    // An operation that finishes later. Other stand-ins finish it with the internal Finish().
    public class AsyncOperation : YieldInstruction
    {
        private volatile bool m_IsDone;
        private float m_Progress;
        private Action<AsyncOperation> m_Completed;

        public bool isDone => m_IsDone;
        public float progress => m_IsDone ? 1f : m_Progress;
        public int priority { get; set; }
        /// <summary>
        /// priority and allowSceneActivation are only stored here and change nothing. In Unity,
        /// setting allowSceneActivation to false holds a scene load at progress 0.9 with isDone
        /// false until it is set back to true.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                bool now;
                lock (this) { now = m_IsDone; if (!now) m_Completed += value; }
                if (now) value?.Invoke(this);
            }
            remove { lock (this) m_Completed -= value; }
        }

        internal void SetProgress(float value) { m_Progress = value; }

        // Marks the operation done; the completed callbacks run on the player loop's thread at the next frame.
        internal void Finish()
        {
            Action<AsyncOperation> callbacks;
            lock (this)
            {
                if (m_IsDone) return;
                m_Progress = 1f;
                m_IsDone = true;
                callbacks = m_Completed;
                m_Completed = null;
            }
            if (callbacks is not null) Engine.s_MainThreadQueue.Enqueue(() => callbacks(this));
        }
    }

    // ---------------------------------------------------------------- Time

    public static class Time
    {
        internal static double s_Time, s_UnscaledTime, s_FixedTime, s_FixedUnscaledTime, s_LevelLoadTime;
        internal static float s_DeltaTime, s_UnscaledDeltaTime;
        internal static int s_FrameCount;
        internal static bool s_InFixedStep;
        private static float s_TimeScale = 1f;

        internal static double CurrentTime => s_InFixedStep ? s_FixedTime : s_Time;

        public static float time => (float)CurrentTime;
        public static float deltaTime => s_InFixedStep ? fixedDeltaTime : s_DeltaTime;
        public static float unscaledTime => (float)s_UnscaledTime;
        public static float unscaledDeltaTime => s_UnscaledDeltaTime;
        public static float fixedTime => (float)s_FixedTime;
        public static float fixedUnscaledTime => (float)s_FixedUnscaledTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount => s_FrameCount;
        /// <summary>
        /// realtimeSinceStartup is the simulated unscaled clock, which advances by
        /// Simulation.FrameTime per frame. Unity measures actual elapsed time, so here it matches
        /// unscaledTime exactly.
        /// </summary>
        public static float realtimeSinceStartup => (float)s_UnscaledTime;
        public static float timeSinceLevelLoad => (float)(s_Time - s_LevelLoadTime);

        public static float timeScale
        {
            get => s_TimeScale;
            set
            {
                // Only negative values are rejected here, so a scale above 100 is stored and used.
                // Unity also rejects values above 100 with this same error.
                if (value < 0f) { Debug.LogError("Time.timeScale is out of range. Needs to be between 0 and 100."); return; }
                s_TimeScale = value;
            }
        }

        internal static void ResetAll()
        {
            s_Time = s_UnscaledTime = s_FixedTime = s_FixedUnscaledTime = s_LevelLoadTime = 0;
            s_DeltaTime = s_UnscaledDeltaTime = 0f;
            s_FrameCount = 0;
            s_InFixedStep = false;
            s_TimeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    // ---------------------------------------------------------------- Input (one pointer: finger 0 / mouse button 0)

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static bool s_PointerDown;
        internal static Vector2 s_PointerPosition;
        private static bool s_WasDown, s_Down, s_PressedThisFrame, s_ReleasedThisFrame;
        private static Vector2 s_LastPosition, s_Position;
        private static Touch s_Touch;
        private static int s_TouchCount;

        // Samples the pointer set by Simulation.SetPointer once per frame, as Unity does.
        internal static void BeginFrame()
        {
            s_Down = s_PointerDown;
            s_Position = s_PointerPosition;
            s_PressedThisFrame = s_Down && !s_WasDown;
            s_ReleasedThisFrame = !s_Down && s_WasDown;
            if (s_Down || s_WasDown)
            {
                var delta = s_WasDown ? s_Position - s_LastPosition : Vector2.zero;
                var phase = s_PressedThisFrame ? TouchPhase.Began
                    : s_ReleasedThisFrame ? TouchPhase.Ended
                    : delta.sqrMagnitude > 0f ? TouchPhase.Moved : TouchPhase.Stationary;
                // fingerId is always 0 and tapCount always 1 in this stub. Unity counts quick
                // successive taps in tapCount and can report several fingers at once.
                s_Touch = new Touch
                {
                    fingerId = 0, position = s_Position, rawPosition = s_Position, deltaPosition = delta,
                    deltaTime = Time.s_UnscaledDeltaTime, tapCount = 1, phase = phase
                };
                s_TouchCount = 1;
            }
            else s_TouchCount = 0;
            s_WasDown = s_Down;
            s_LastPosition = s_Position;
        }

        internal static void ResetAll()
        {
            s_PointerDown = s_WasDown = s_Down = s_PressedThisFrame = s_ReleasedThisFrame = false;
            s_PointerPosition = s_LastPosition = s_Position = Vector2.zero;
            s_TouchCount = 0;
        }

        public static bool touchSupported => true;
        public static int touchCount => s_TouchCount;
        public static Touch[] touches => s_TouchCount == 0 ? new Touch[0] : new[] { s_Touch };

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= s_TouchCount) throw new ArgumentException("Index out of bounds.");
            return s_Touch;
        }

        /// <summary>
        /// Only button 0 ever reports a press, and it reads the same single pointer that also
        /// drives touches. Unity tracks the right and middle buttons separately and does not turn
        /// mouse input into touches. anyKey and anyKeyDown here also reflect only that pointer, not
        /// keyboard keys.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && s_Down;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_PressedThisFrame;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_ReleasedThisFrame;
        public static Vector3 mousePosition => new Vector3(s_Position.x, s_Position.y, 0f);
        public static bool anyKey => s_Down;
        public static bool anyKeyDown => s_PressedThisFrame;
    }

    // ---------------------------------------------------------------- PlayerPrefs

    public static class PlayerPrefs
    {
        /// <summary>
        /// PlayerPrefs are kept as a JSON file named PlayerPrefs.json inside
        /// Application.persistentDataPath. Unity uses the platform's own store, such as
        /// SharedPreferences on Android or the registry on Windows.
        /// </summary>
        private const string FileName = "PlayerPrefs.json";
        private static readonly object s_Lock = new object();
        private static Dictionary<string, object> s_Values;
        private static string s_LoadedFrom;
        private static bool s_Dirty;

        private static Dictionary<string, object> Values
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, FileName);
                if (s_Values is null || s_LoadedFrom != path)
                {
                    if (s_Values is not null && s_Dirty) Write();
                    Load(path);
                }
                return s_Values;
            }
        }

        private static void Load(string path)
        {
            s_Values = new Dictionary<string, object>();
            s_LoadedFrom = path;
            s_Dirty = false;
            if (!File.Exists(path)) return;
            try
            {
                using var doc = JsonDocument.Parse(File.ReadAllText(path));
                foreach (var p in doc.RootElement.EnumerateObject())
                {
                    var v = p.Value;
                    string type = v.GetProperty("t").GetString();
                    var value = v.GetProperty("v");
                    s_Values[p.Name] = type == "i" ? value.GetInt32() : type == "f" ? (object)value.GetSingle() : value.GetString();
                }
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not read " + path + ": " + e.Message);
            }
        }

        public static void Save()
        {
            lock (s_Lock)
            {
                if (s_Values is null) _ = Values;
                if (s_Dirty || !File.Exists(s_LoadedFrom)) Write();
            }
        }

        // Writes the values to the file they were read from.
        private static void Write()
        {
            var values = s_Values;
            Directory.CreateDirectory(Path.GetDirectoryName(s_LoadedFrom));
            string temp = s_LoadedFrom + ".tmp";
            using (var stream = File.Create(temp))
            using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
            {
                w.WriteStartObject();
                foreach (var kv in values)
                {
                    w.WriteStartObject(kv.Key);
                    switch (kv.Value)
                    {
                        case int i: w.WriteString("t", "i"); w.WriteNumber("v", i); break;
                        case float f: w.WriteString("t", "f"); w.WriteNumber("v", f); break;
                        default: w.WriteString("t", "s"); w.WriteString("v", (string)kv.Value); break;
                    }
                    w.WriteEndObject();
                }
                w.WriteEndObject();
            }
            File.Move(temp, s_LoadedFrom, true);
            s_Dirty = false;
        }

        // Writes pending changes and forgets the cache, so the next access reads the file again.
        internal static void FlushAndForget()
        {
            lock (s_Lock)
            {
                if (s_Values is not null && s_Dirty) Write();
                s_Values = null;
            }
        }

        private static void Set(string key, object value)
        {
            lock (s_Lock) { Values[key] = value; s_Dirty = true; }
        }

        private static T Get<T>(string key, T defaultValue)
        {
            lock (s_Lock) return Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;
        }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key) => Get(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static string GetString(string key) => Get(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);

        public static bool HasKey(string key)
        {
            lock (s_Lock) return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            lock (s_Lock) { if (Values.Remove(key)) s_Dirty = true; }
        }

        public static void DeleteAll()
        {
            lock (s_Lock) { Values.Clear(); s_Dirty = true; }
        }
    }

    // ---------------------------------------------------------------- Application, Screen, Debug, Resources, LayerMask

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void AdvertisingIdentifierCallback(string advertisingId, bool trackingEnabled, string errorMsg);

        private static string s_CreatedPath;

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// platform, identifier, version, productName, systemLanguage and internetReachability are
        /// fixed values in this stub. In Unity they come from the running device and the project's
        /// player settings.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => true;
        public static string identifier => "com.example.cargame";
        public static string version => "1.0";
        public static string productName => "CarGame";
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// targetFrameRate is only stored. Frames here advance only when the host steps them, each
        /// by Simulation.FrameTime, whatever this value is.
        /// </summary>
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get
            {
                // The path comes from the UNITY_PERSISTENT_DATA_PATH environment variable, or a
                // CarGame folder under the user's local application data, and the folder is
                // created on first use. Unity picks a platform-specific folder for the app.
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CarGame");
                if (path != s_CreatedPath)
                {
                    Directory.CreateDirectory(path);
                    s_CreatedPath = path;
                }
                return path;
            }
        }

        // Answers at the next frame with an id made once and kept in persistentDataPath.
        public static bool RequestAdvertisingIdentifierAsync(AdvertisingIdentifierCallback delegateMethod)
        {
            string file = Path.Combine(persistentDataPath, "advertising-id");
            string id = File.Exists(file) ? File.ReadAllText(file).Trim() : "";
            if (id.Length == 0)
            {
                id = Guid.NewGuid().ToString();
                File.WriteAllText(file, id);
            }
            Engine.s_MainThreadQueue.Enqueue(() => delegateMethod?.Invoke(id, true, ""));
            return true;
        }

        /// <summary>
        /// OpenURL only writes the URL to the log here. Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);

        /// <summary>
        /// Quit here sends OnApplicationQuit to active behaviours, saves PlayerPrefs and logs, but
        /// the program keeps running and frames can still be stepped. In Unity the player shuts
        /// down and does not return to the game.
        /// </summary>
        public static void Quit()
        {
            Engine.Broadcast("OnApplicationQuit", null);
            PlayerPrefs.Save();
            Debug.Log("Application.Quit");
        }

        internal static void RaiseLog(string condition, string stackTrace, LogType type) =>
            logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 1080 by 1920 at 440 dpi, and setting orientation only stores the
        /// value. Unity reports the real display and rotates it when orientation is set.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 440f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.Portrait;
    }

    public static class Debug
    {
        [ThreadStatic] private static bool t_InHandler;

        /// <summary>
        /// isDebugBuild is true only when the UNITY_DEBUG_BUILD environment variable is exactly
        /// "1". Unity reports whether the player was built as a development build.
        /// </summary>
        public static bool isDebugBuild => Environment.GetEnvironmentVariable("UNITY_DEBUG_BUILD") == "1";

        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));
        public static void LogException(Exception exception) => LogException(exception, null);

        public static void LogException(Exception exception, Object context)
        {
            string condition = exception.GetType().Name + ": " + exception.Message;
            string stack = exception.StackTrace ?? "";
            int nl = stack.IndexOf('\n');
            Emit(LogType.Exception, condition, stack, condition + " " + (nl < 0 ? stack : stack.Substring(0, nl)).Trim());
        }

        private static void Write(LogType type, object message)
        {
            string text = message is null ? "Null" : message.ToString();
            string prefix = type == LogType.Warning ? "Warning: " : type == LogType.Error ? "Error: " : "";
            Emit(type, text, type == LogType.Error ? Environment.StackTrace : "", prefix + text);
        }

        private static void Emit(LogType type, string condition, string stackTrace, string line)
        {
            Console.Out.WriteLine(type == LogType.Exception ? "Exception: " + line : line);
            if (t_InHandler) return;
            t_InHandler = true;
            try { Application.RaiseLog(condition, stackTrace, type); }
            catch (Exception e) { Console.Out.WriteLine("Exception in logMessageReceived: " + e.Message); }
            finally { t_InHandler = false; }
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Only objects registered with Simulation.AddResource can be found, under their path with
        /// backslashes turned into slashes and outer slashes trimmed. An entry whose object has
        /// been destroyed gives null. Unity loads assets from the project's Resources folders.
        /// </summary>
        public static Object Load(string path) => Engine.s_Resources.TryGetValue(Engine.ResourceKey(path), out var o) && o ? o : null;

        public static Object Load(string path, Type systemTypeInstance)
        {
            var o = Load(path);
            if (o is null || systemTypeInstance.IsInstanceOfType(o)) return o;
            return o is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance) ? go.GetComponent(systemTypeInstance) : null;
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    }

    public struct LayerMask
    {
        private static readonly string[] s_Names = new string[32];
        private int m_Mask;

        static LayerMask()
        {
            // Layer names are a fixed table here. Unity reads them from the project's tag and
            // layer settings, so NameToLayer and GetMask only know the names set in this table.
            s_Names[0] = "Default"; s_Names[1] = "TransparentFX"; s_Names[2] = "Ignore Raycast"; s_Names[4] = "Water";
            s_Names[5] = "UI"; s_Names[8] = "Floor"; s_Names[9] = "PlayerRoad"; s_Names[10] = "Obstacle";
            s_Names[11] = "CrashedObstacle"; s_Names[12] = "Player"; s_Names[13] = "UI Obj";
        }

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static string LayerToName(int layer) => layer >= 0 && layer < 32 ? s_Names[layer] ?? "" : "";

        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < 32; i++)
                if (s_Names[i] == layerName) return i;
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    // ---------------------------------------------------------------- Android stand-ins

    public class AndroidJavaObject : IDisposable
    {
        private readonly string m_ClassName;

        /// <summary>
        /// No Java object is created. The class name is only kept for the log lines that every call
        /// and Dispose write. Unity creates a real Java object through JNI on Android.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; }

        private void Trace(string kind, string name, object[] args) =>
            Debug.Log("Android " + kind + " " + m_ClassName + "." + name + "(" + string.Join(", ", args ?? new object[0]) + ")");

        public void Call(string methodName, params object[] args) => Trace("call", methodName, args);
        /// <summary>
        /// Call&lt;T&gt; and CallStatic&lt;T&gt; return default(T) after logging, such as null for
        /// strings and 0 for numbers. Unity returns what the Java method returns.
        /// </summary>
        public T Call<T>(string methodName, params object[] args) { Trace("call", methodName, args); return default; }
        public void CallStatic(string methodName, params object[] args) => Trace("static call", methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) { Trace("static call", methodName, args); return default; }

        /// <summary>
        /// GetStatic returns a new logging object named after the class and field when T is
        /// AndroidJavaObject, and default(T) for any other type. Unity reads the real static Java
        /// field.
        /// </summary>
        public T GetStatic<T>(string fieldName) =>
            typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(m_ClassName + "." + fieldName) : default;

        public void Dispose() => Trace("dispose", "", null);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class Handheld
    {
        /// <summary>
        /// Vibrate only writes to the log here. Unity vibrates the device.
        /// </summary>
        public static void Vibrate() => Debug.Log("Handheld.Vibrate");
    }

    // ---------------------------------------------------------------- Simulation (host-only API)

    public static class Simulation
    {
        public const float FrameTime = 1f / 60f;

        // Other stand-ins clear their own state here.
        internal static event Action Resetting;

        public static void Reset()
        {
            Engine.DestroyEverything();
            PlayerPrefs.FlushAndForget();
            Time.ResetAll();
            Input.ResetAll();
            Resetting?.Invoke();
        }

        public static void LoadScene(Action build)
        {
            Engine.s_Suppress++;
            try { build?.Invoke(); }
            finally { Engine.s_Suppress--; }
            Time.s_LevelLoadTime = Time.s_Time;
            if (Engine.s_Suppress > 0) return;
            foreach (var go in Engine.s_SceneObjects.ToArray())
                if (!go.m_Destroyed && go.m_ActiveInHierarchy) Engine.Activate(go);
        }

        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            Engine.s_AssetDepth++;
            try
            {
                var root = new GameObject(name);
                build?.Invoke(root);
                return root;
            }
            finally { Engine.s_AssetDepth--; }
        }

        public static void AddResource(string path, Object asset) => Engine.s_Resources[Engine.ResourceKey(path)] = asset;

        public static void Frame() => Engine.Frame();

        public static void Run(float seconds)
        {
            double end = Time.s_UnscaledTime + seconds;
            while (Time.s_UnscaledTime + Engine.TimeEpsilon < end) Engine.Frame();
        }

        public static void SetPointer(bool down, Vector2 screenPosition)
        {
            Input.s_PointerDown = down;
            Input.s_PointerPosition = screenPosition;
        }

        public static void SetPaused(bool paused)
        {
            Engine.Broadcast("OnApplicationPause", paused);
            Engine.Broadcast("OnApplicationFocus", !paused);
            if (paused) PlayerPrefs.Save();
        }
    }

    // ---------------------------------------------------------------- the engine: registries, messages, player loop

    internal static class Engine
    {
        internal const double TimeEpsilon = 1e-6;
        private const BindingFlags DeclaredInstance = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static readonly List<GameObject> s_SceneObjects = new List<GameObject>();
        internal static readonly List<GameObject> s_Assets = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        internal static List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
        internal static readonly List<Object> s_DestroyQueue = new List<Object>();
        internal static readonly List<(Object obj, double at)> s_DelayedDestroy = new List<(Object, double)>();
        internal static readonly Dictionary<string, Object> s_Resources = new Dictionary<string, Object>();
        internal static readonly ConcurrentQueue<Action> s_MainThreadQueue = new ConcurrentQueue<Action>();
        internal static int s_Suppress;
        internal static int s_AssetDepth;
        private static bool s_NeedsCompaction;

        internal sealed class InvokeEntry
        {
            internal MonoBehaviour owner;
            internal string method;
            internal double due;
            internal float rate;
            internal bool cancelled;
        }

        internal static string ResourceKey(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        // ---- message lookup, cached per type

        private sealed class Messages
        {
            internal MethodInfo Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy;
        }

        private static readonly Dictionary<Type, Messages> s_Messages = new Dictionary<Type, Messages>();
        private static readonly Dictionary<(Type, string), MethodInfo[]> s_ByName = new Dictionary<(Type, string), MethodInfo[]>();

        private static bool IsEngineBase(Type t) =>
            t is null || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object);

        private static MethodInfo FindMessage(Type type, string name)
        {
            foreach (var m in MethodsNamed(type, name))
                if (m.GetParameters().Length == 0) return m;
            return null;
        }

        // Methods with this name and at most one parameter, most derived first.
        private static MethodInfo[] MethodsNamed(Type type, string name)
        {
            lock (s_ByName)
            {
                if (s_ByName.TryGetValue((type, name), out var found)) return found;
                var list = new List<MethodInfo>();
                for (var t = type; !IsEngineBase(t); t = t.BaseType)
                    foreach (var m in t.GetMethods(DeclaredInstance))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 &&
                            !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition() ||
                                              SameParameters(x, m)))
                            list.Add(m);
                return s_ByName[(type, name)] = list.ToArray();
            }
        }

        private static bool SameParameters(MethodInfo a, MethodInfo b)
        {
            var pa = a.GetParameters();
            var pb = b.GetParameters();
            return pa.Length == pb.Length && (pa.Length == 0 || pa[0].ParameterType == pb[0].ParameterType);
        }

        private static Messages MessagesOf(Type type)
        {
            lock (s_Messages)
            {
                if (s_Messages.TryGetValue(type, out var m)) return m;
                m = new Messages
                {
                    Awake = FindMessage(type, "Awake"), OnEnable = FindMessage(type, "OnEnable"), Start = FindMessage(type, "Start"),
                    FixedUpdate = FindMessage(type, "FixedUpdate"), Update = FindMessage(type, "Update"),
                    LateUpdate = FindMessage(type, "LateUpdate"), OnDisable = FindMessage(type, "OnDisable"),
                    OnDestroy = FindMessage(type, "OnDestroy"), OnGUI = FindMessage(type, "OnGUI"),
                };
                return s_Messages[type] = m;
            }
        }

        internal static object Call(Object target, MethodInfo method, object[] args = null)
        {
            if (method is null) return null;
            try { return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e, target); return null; }
        }

        private static Action Bind(MonoBehaviour mb, MethodInfo m)
        {
            if (m is null) return null;
            if (m.ReturnType == typeof(void)) return (Action)m.CreateDelegate(typeof(Action), mb);
            return () => m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        // ---- registration and activation

        internal static void Register(GameObject go)
        {
            if (go.m_IsAsset) s_Assets.Add(go);
            else s_SceneObjects.Add(go);
        }

        internal static Component CreateComponent(Type type, GameObject go)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            if (c is MonoBehaviour) SerializationRules.FillDefaults(c);
            c.m_GameObject = go;
            go.m_Components.Add(c);
            return c;
        }

        internal static bool MessagesAllowed(GameObject go) => !go.m_IsAsset && s_Suppress == 0 && !go.m_Destroyed;

        internal static void ComponentAdded(Component c)
        {
            var go = c.m_GameObject;
            if (c is MonoBehaviour mb && go.m_ActiveInHierarchy && MessagesAllowed(go)) ActivateBehaviour(mb);
        }

        // Replaces a GameObject's Transform by a RectTransform, as Unity does when a UI component needs one.
        internal static void MakeRectTransform(GameObject go)
        {
            var old = go.m_Transform;
            var rt = new RectTransform
            {
                m_GameObject = go, m_LocalPosition = old.m_LocalPosition, m_LocalRotation = old.m_LocalRotation,
                m_LocalScale = old.m_LocalScale, m_Parent = old.m_Parent
            };
            rt.m_Children.AddRange(old.m_Children);
            foreach (var c in rt.m_Children) c.m_Parent = rt;
            if (old.m_Parent is not null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            go.m_Components[0] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
        }

        // Recomputes activeInHierarchy below go; then sends Awake/OnEnable or OnDisable to what changed.
        internal static void UpdateActive(GameObject go)
        {
            if (go is null || go.m_Destroyed) return;
            var parent = go.m_Transform.m_Parent;
            bool parentActive = parent is null || parent.m_GameObject.m_ActiveInHierarchy;
            var changed = new List<GameObject>();
            Recompute(go, parentActive, changed);
            foreach (var g in changed)
            {
                if (g.m_ActiveInHierarchy) Activate(g);
                else Deactivate(g);
            }
        }

        private static void Recompute(GameObject go, bool parentActive, List<GameObject> changed)
        {
            bool now = parentActive && go.m_ActiveSelf;
            if (now == go.m_ActiveInHierarchy) return;
            go.m_ActiveInHierarchy = now;
            changed.Add(go);
            foreach (var child in go.m_Transform.m_Children) Recompute(child.m_GameObject, now, changed);
        }

        private static void SetActiveFlags(GameObject go, bool parentActive)
        {
            go.m_ActiveInHierarchy = parentActive && go.m_ActiveSelf;
            foreach (var child in go.m_Transform.m_Children) SetActiveFlags(child.m_GameObject, go.m_ActiveInHierarchy);
        }

        internal static void Activate(GameObject go)
        {
            if (!MessagesAllowed(go)) return;
            var comps = go.m_Components;
            for (int i = 0; i < comps.Count; i++)
            {
                if (!go.m_ActiveInHierarchy || go.m_Destroyed) return;
                if (comps[i] is MonoBehaviour mb) ActivateBehaviour(mb);
            }
        }

        private static void ActivateBehaviour(MonoBehaviour mb)
        {
            if (mb.m_Destroyed) return;
            var msgs = MessagesOf(mb.GetType());
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                mb.m_AddedFrame = Time.s_FrameCount;
                mb.m_FixedUpdate = Bind(mb, msgs.FixedUpdate);
                mb.m_Update = Bind(mb, msgs.Update);
                mb.m_LateUpdate = Bind(mb, msgs.LateUpdate);
                mb.m_OnGUI = Bind(mb, msgs.OnGUI);
                s_Behaviours.Add(mb);
                s_PendingStart.Add(mb);
                Call(mb, msgs.Awake);
                if (mb.m_Destroyed || !mb.m_GameObject.m_ActiveInHierarchy) return;
            }
            if (mb.m_Enabled && !mb.m_EnabledCalled)
            {
                mb.m_EnabledCalled = true;
                Call(mb, msgs.OnEnable);
            }
        }

        private static void DisableBehaviour(MonoBehaviour mb)
        {
            if (!mb.m_EnabledCalled) return;
            mb.m_EnabledCalled = false;
            Call(mb, MessagesOf(mb.GetType()).OnDisable);
        }

        private static void Deactivate(GameObject go)
        {
            var comps = go.m_Components.ToArray();
            foreach (var c in comps)
                if (c is MonoBehaviour mb) DisableBehaviour(mb);
            foreach (var c in comps)
                if (c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            var go = mb.m_GameObject;
            if (go is null || mb.m_Destroyed) return;
            if (!mb.m_Enabled) DisableBehaviour(mb);
            else if (go.m_ActiveInHierarchy && MessagesAllowed(go)) ActivateBehaviour(mb);
        }

        internal static void AwakeScriptable(ScriptableObject so)
        {
            var msgs = MessagesOf(so.GetType());
            Call(so, msgs.Awake);
            Call(so, msgs.OnEnable);
        }

        // ---- destruction

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            switch (obj)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject '" + t.name + "' instead.");
                    break;
                case Component c: DestroyComponent(c); break;
                case ScriptableObject so:
                    var msgs = MessagesOf(so.GetType());
                    Call(so, msgs.OnDisable);
                    Call(so, msgs.OnDestroy);
                    so.m_Destroyed = true;
                    break;
                default: obj.m_Destroyed = true; break;
            }
        }

        private static void DestroyGameObject(GameObject root)
        {
            var all = new List<GameObject>();
            CollectTree(root, all);
            foreach (var go in all)
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb) DisableBehaviour(mb);
            foreach (var go in all)
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Call(mb, MessagesOf(mb.GetType()).OnDestroy);
            foreach (var go in all)
            {
                foreach (var c in go.m_Components)
                {
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                    c.m_Destroyed = true;
                }
                go.m_Destroyed = true;
                go.m_ActiveInHierarchy = false;
            }
            var t = root.m_Transform;
            t.m_Parent?.m_Children.Remove(t);
            t.m_Parent = null;
            s_NeedsCompaction = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                DisableBehaviour(mb);
                if (mb.m_Awoken && !mb.m_Destroyed) Call(mb, MessagesOf(mb.GetType()).OnDestroy);
                mb.StopAllCoroutines();
            }
            c.m_Destroyed = true;
            c.m_GameObject?.m_Components.Remove(c);
            s_NeedsCompaction = true;
        }

        internal static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (var child in go.m_Transform.m_Children) CollectTree(child.m_GameObject, into);
        }

        private static void ProcessDestroys()
        {
            double now = Time.s_Time;
            for (int i = 0; i < s_DelayedDestroy.Count; i++)
            {
                var (obj, at) = s_DelayedDestroy[i];
                if (now + TimeEpsilon < at) continue;
                s_DelayedDestroy.RemoveAt(i--);
                Object.Destroy(obj);
            }
            while (s_DestroyQueue.Count > 0)
            {
                var batch = s_DestroyQueue.ToArray();
                s_DestroyQueue.Clear();
                foreach (var obj in batch) DestroyNow(obj);
            }
        }

        private static void Compact()
        {
            s_SceneObjects.RemoveAll(g => g.m_Destroyed);
            s_Assets.RemoveAll(g => g.m_Destroyed);
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            s_Invokes.RemoveAll(e => e.cancelled || e.owner.m_Destroyed);
            s_NeedsCompaction = false;
        }

        internal static void DestroyEverything()
        {
            // OnDestroy handlers may make new objects; those go in later passes, and what remains is dropped.
            for (int pass = 0; pass < 4 && s_SceneObjects.Count > 0; pass++)
            {
                var all = s_SceneObjects.ToArray();
                s_SceneObjects.Clear();
                foreach (var go in all)
                    if (go.m_Transform.m_Parent is null) DestroyNow(go);
                foreach (var go in all) DestroyNow(go);
            }
            foreach (var go in s_SceneObjects.Concat(s_Assets))
            {
                go.m_Destroyed = true;
                foreach (var c in go.m_Components) c.m_Destroyed = true;
            }
            s_SceneObjects.Clear();
            s_Assets.Clear();
            s_Behaviours.Clear();
            s_PendingStart.Clear();
            foreach (var co in s_Coroutines) co.m_Done = true;
            s_Coroutines.Clear();
            s_Invokes.Clear();
            s_DestroyQueue.Clear();
            s_DelayedDestroy.Clear();
            s_Resources.Clear();
            while (s_MainThreadQueue.TryDequeue(out _)) { }
            s_Suppress = 0;
            s_AssetDepth = 0;
            s_NeedsCompaction = false;
        }

        // ---- finding

        internal static Object FindFirst(Type type, bool includeInactive)
        {
            foreach (var go in s_SceneObjects)
            {
                if (go.m_Destroyed || (!includeInactive && !go.m_ActiveInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) return go;
                foreach (var c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        internal static List<Object> FindAll(Type type, bool includeInactive)
        {
            var result = new List<Object>();
            foreach (var go in s_SceneObjects)
            {
                if (go.m_Destroyed || (!includeInactive && !go.m_ActiveInHierarchy)) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (var c in go.m_Components)
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) result.Add(c);
            }
            return result;
        }

        // ---- SendMessage and broadcasts

        internal static void SendMessage(GameObject go, string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var c in go.m_Components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
                var method = Pick(MethodsNamed(mb.GetType(), methodName), value);
                if (method is null) continue;
                received = true;
                var result = Call(mb, method, method.GetParameters().Length == 0 ? null : new[] { value });
                if (result is IEnumerator routine) mb.StartCoroutine(routine);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        private static MethodInfo Pick(MethodInfo[] methods, object value)
        {
            MethodInfo none = null;
            foreach (var m in methods)
            {
                var ps = m.GetParameters();
                if (ps.Length == 0) { none ??= m; continue; }
                var pt = ps[0].ParameterType;
                if (value is null ? !pt.IsValueType || Nullable.GetUnderlyingType(pt) is not null : pt.IsInstanceOfType(value)) return m;
            }
            return none;
        }

        // Sends a message to every awoken MonoBehaviour on an active object.
        internal static void Broadcast(string methodName, object value)
        {
            foreach (var mb in s_Behaviours.ToArray())
            {
                if (mb.m_Destroyed || !mb.m_GameObject.m_ActiveInHierarchy) continue;
                var method = Pick(MethodsNamed(mb.GetType(), methodName), value);
                if (method is not null) Call(mb, method, method.GetParameters().Length == 0 ? null : new[] { value });
            }
        }

        // ---- Invoke

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            if (FindMessage(owner.GetType(), method) is null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            s_Invokes.Add(new InvokeEntry { owner = owner, method = method, due = Time.CurrentTime + time, rate = rate });
        }

        private static void RunInvokes()
        {
            int n = s_Invokes.Count;
            for (int i = 0; i < n; i++)
            {
                var e = s_Invokes[i];
                if (e.cancelled || e.owner.m_Destroyed) { e.cancelled = true; continue; }
                if (Time.s_Time + TimeEpsilon < e.due) continue;
                if (e.rate > 0f) e.due += e.rate;
                else e.cancelled = true;
                Call(e.owner, FindMessage(e.owner.GetType(), e.method));
            }
            s_Invokes.RemoveAll(x => x.cancelled);
        }

        // ---- coroutines

        // Runs the coroutine until it yields something that has to wait.
        internal static void Step(Coroutine co)
        {
            while (!co.m_Done)
            {
                var top = co.m_Stack[co.m_Stack.Count - 1];
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e, co.m_Owner);
                    Finish(co);
                    return;
                }
                if (co.m_Done) return;
                if (!more)
                {
                    co.m_Stack.RemoveAt(co.m_Stack.Count - 1);
                    if (co.m_Stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                co.m_YieldFrame = Time.s_FrameCount;
                switch (top.Current)
                {
                    case WaitForSeconds w:
                        co.m_Wait = Coroutine.Wait.Seconds;
                        co.m_ResumeAt = Time.CurrentTime + w.m_Seconds;
                        return;
                    case WaitForEndOfFrame _: co.m_Wait = Coroutine.Wait.EndOfFrame; return;
                    case WaitForFixedUpdate _: co.m_Wait = Coroutine.Wait.FixedUpdate; return;
                    case Coroutine other:
                        if (other.m_Done) continue;
                        co.m_Wait = Coroutine.Wait.Coroutine;
                        (other.m_Waiters ??= new List<Coroutine>()).Add(co);
                        return;
                    case AsyncOperation op:
                        co.m_Wait = Coroutine.Wait.Async;
                        co.m_Async = op;
                        return;
                    case IEnumerator nested:
                        co.m_Stack.Add(nested);
                        continue;
                    default:
                        co.m_Wait = Coroutine.Wait.Frame;
                        return;
                }
            }
        }

        private static void Finish(Coroutine co)
        {
            var waiters = co.m_Waiters;
            Stop(co);
            if (waiters is null) return;
            foreach (var w in waiters)
                if (!w.m_Done && w.m_Wait == Coroutine.Wait.Coroutine) Step(w);
        }

        internal static void Stop(Coroutine co)
        {
            if (co.m_Done) return;
            co.m_Done = true;
            co.m_Stack.Clear();
            co.m_Waiters = null;
            co.m_Owner.m_Coroutines.Remove(co);
        }

        private static void ResumeCoroutines(Coroutine.Wait phase)
        {
            int frame = Time.s_FrameCount;
            int n = s_Coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                var co = s_Coroutines[i];
                if (co.m_Done) continue;
                bool ready;
                switch (co.m_Wait)
                {
                    case Coroutine.Wait.Frame: ready = phase == Coroutine.Wait.Frame && frame > co.m_YieldFrame; break;
                    case Coroutine.Wait.Seconds: ready = phase == Coroutine.Wait.Frame && frame > co.m_YieldFrame && Time.s_Time + TimeEpsilon >= co.m_ResumeAt; break;
                    case Coroutine.Wait.Async: ready = phase == Coroutine.Wait.Frame && frame > co.m_YieldFrame && co.m_Async.isDone; break;
                    default: ready = co.m_Wait == phase && phase != Coroutine.Wait.Frame; break;
                }
                if (ready) Step(co);
            }
        }

        // ---- the player loop

        internal static void Frame()
        {
            Time.s_FrameCount++;
            // Every frame advances unscaled time by exactly Simulation.FrameTime, one sixtieth of
            // a second, however long the host takes. Unity measures the real duration of each
            // frame. deltaTime here is that fixed step times timeScale, so a timeScale of 0.5
            // gives about 0.00833 seconds per frame.
            Time.s_UnscaledDeltaTime = Simulation.FrameTime;
            Time.s_UnscaledTime += Simulation.FrameTime;
            Time.s_DeltaTime = Simulation.FrameTime * Time.timeScale;
            Time.s_Time += Time.s_DeltaTime;
            Input.BeginFrame();
            while (s_MainThreadQueue.TryDequeue(out var action))
            {
                try { action(); }
                catch (Exception e) { Debug.LogException(e); }
            }

            RunStarts();

            double step = Time.fixedDeltaTime;
            // The number of fixed steps per frame has no cap here. Unity limits catch-up through
            // Time.maximumDeltaTime. Worked example: with timeScale 1, fixedDeltaTime 0.02 and
            // frames of about 0.0167 seconds, most frames run one FixedUpdate and roughly every
            // sixth frame runs none.
            while (step > 0 && Time.s_FixedTime + step <= Time.s_Time + TimeEpsilon)
            {
                Time.s_FixedTime += step;
                Time.s_FixedUnscaledTime = Time.s_UnscaledTime;
                Time.s_InFixedStep = true;
                try
                {
                    RunLoop(0);
                    Physics.Simulate(Time.fixedDeltaTime);
                    ResumeCoroutines(Coroutine.Wait.FixedUpdate);
                }
                finally { Time.s_InFixedStep = false; }
            }

            RunLoop(1);
            ResumeCoroutines(Coroutine.Wait.Frame);
            RunInvokes();
            RunLoop(2);
            // OnGUI is called once per frame here, with no event processing. Unity calls OnGUI
            // several times per frame, once for each GUI event such as layout and repaint.
            RunLoop(3);
            ResumeCoroutines(Coroutine.Wait.EndOfFrame);
            ProcessDestroys();
            s_Coroutines.RemoveAll(c => c.m_Done);
            if (s_NeedsCompaction) Compact();
        }

        private static void RunStarts()
        {
            var pending = s_PendingStart;
            s_PendingStart = new List<MonoBehaviour>();
            foreach (var mb in pending)
            {
                if (mb.m_Destroyed) continue;
                if (mb.m_AddedFrame >= Time.s_FrameCount || !mb.m_Enabled || !mb.m_GameObject.m_ActiveInHierarchy)
                {
                    s_PendingStart.Add(mb);
                    continue;
                }
                mb.m_Started = true;
                var result = Call(mb, MessagesOf(mb.GetType()).Start);
                if (result is IEnumerator routine && !mb.m_Destroyed && mb.m_GameObject.m_ActiveInHierarchy) mb.StartCoroutine(routine);
            }
        }

        private static void RunLoop(int which)
        {
            var list = s_Behaviours;
            int n = list.Count;
            for (int i = 0; i < n; i++)
            {
                var mb = list[i];
                var action = which == 0 ? mb.m_FixedUpdate : which == 1 ? mb.m_Update : which == 2 ? mb.m_LateUpdate : mb.m_OnGUI;
                if (action is null || !mb.m_Started || mb.m_Destroyed || !mb.m_Enabled || !mb.m_GameObject.m_ActiveInHierarchy) continue;
                try { action(); }
                catch (Exception e) { Debug.LogException(e, mb); }
            }
        }

        // ---- Instantiate

        internal static Object Instantiate(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (original is null || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var ctx = new CloneContext();
            if (original is GameObject || original is Component)
            {
                var source = original as GameObject ?? ((Component)original).m_GameObject;
                GameObject clone;
                s_Suppress++;
                try
                {
                    var pairs = new List<(Component from, Component to)>();
                    clone = CloneTree(source, null, ctx, pairs);
                    foreach (var (from, to) in pairs) ctx.CopyFields(from, to);
                    clone.m_Name = source.m_Name + "(Clone)";
                    var ct = clone.m_Transform;
                    var st = source.m_Transform;
                    if (parent is not null)
                    {
                        ct.SetParent(parent, false);
                        if (worldSpace && !position.HasValue)
                        {
                            ct.position = st.position;
                            ct.rotation = st.rotation;
                        }
                    }
                    else if (!position.HasValue)
                    {
                        ct.m_LocalPosition = st.position;
                        ct.m_LocalRotation = st.rotation;
                    }
                    if (position.HasValue)
                    {
                        ct.position = position.Value;
                        ct.rotation = rotation.Value;
                    }
                    SetActiveFlags(clone, parent is null || parent.m_GameObject.m_ActiveInHierarchy);
                }
                finally { s_Suppress--; }
                if (MessagesAllowed(clone))
                {
                    var tree = new List<GameObject>();
                    CollectTree(clone, tree);
                    foreach (var go in tree)
                        if (go.m_ActiveInHierarchy) Activate(go);
                }
                return original is GameObject ? clone : (Object)ctx.Map[original];
            }
            var copy = (Object)CloneContext.NewInstance(original.GetType());
            ctx.Map[original] = copy;
            ctx.CopyFields(original, copy);
            copy.m_Name = original.m_Name + "(Clone)";
            if (copy is ScriptableObject so) AwakeScriptable(so);
            return copy;
        }

        private static GameObject CloneTree(GameObject source, GameObject parent, CloneContext ctx, List<(Component, Component)> pairs)
        {
            var go = new GameObject(source.m_Name)
            {
                tag = source.tag, layer = source.layer, hideFlags = source.hideFlags, m_ActiveSelf = source.m_ActiveSelf
            };
            if (source.m_Transform is RectTransform) MakeRectTransform(go);
            ctx.Map[source] = go;
            var st = source.m_Transform;
            var ct = go.m_Transform;
            ctx.Map[st] = ct;
            pairs.Add((st, ct));
            ct.m_LocalPosition = st.m_LocalPosition;
            ct.m_LocalRotation = st.m_LocalRotation;
            ct.m_LocalScale = st.m_LocalScale;
            if (parent is not null)
            {
                ct.m_Parent = parent.m_Transform;
                parent.m_Transform.m_Children.Add(ct);
            }
            foreach (var c in source.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = CreateComponent(c.GetType(), go);
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                ctx.Map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (var child in st.m_Children) CloneTree(child.m_GameObject, go, ctx, pairs);
            return go;
        }
    }
}
