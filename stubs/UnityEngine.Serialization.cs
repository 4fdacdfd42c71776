// Stand-in for Unity's serialization rules (UnityEngine.JsonUtility and the field copy done by
// Object.Instantiate), written for this build: public or [SerializeField] fields of serializable types,
// [Serializable] classes, arrays and List<T>, enums as integers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

#pragma warning disable SYSLIB0050 // the field and type flags are read to follow Unity's rules

namespace UnityEngine
{
    internal static class SerializationRules
    {
        private const BindingFlags DeclaredInstance = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;
        private static readonly Dictionary<Type, FieldInfo[]> s_Serialized = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, FieldInfo[]> s_Copied = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<Type, bool> s_SerializableType = new Dictionary<Type, bool>();

        private static bool IsEngineBase(Type t) =>
            t is null || t == typeof(object) || t == typeof(ValueType) || t == typeof(Object) || t == typeof(Component) ||
            t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform);

        internal static bool IsEngineType(Type t) => t.Assembly == s_EngineAssembly;

        private static bool NotSerialized(FieldInfo f) => (f.Attributes & FieldAttributes.NotSerialized) != 0;

        // Unity's rule for a field it serializes.
        private static bool IsSerializedField(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !NotSerialized(f) &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType);

        internal static FieldInfo[] SerializedFields(Type type) => Fields(type, s_Serialized, IsSerializedField);

        // What Instantiate copies: Unity's serialized fields for game code; every field not marked
        // [NonSerialized] for fields the engine stand-ins declare (built-in components keep state in plain fields).
        internal static FieldInfo[] CopiedFields(Type type) =>
            Fields(type, s_Copied, f => !f.IsStatic && !f.IsLiteral && (IsEngineType(f.DeclaringType) ? !NotSerialized(f) : IsSerializedField(f)));

        private static FieldInfo[] Fields(Type type, Dictionary<Type, FieldInfo[]> cache, Func<FieldInfo, bool> rule)
        {
            lock (cache)
            {
                if (cache.TryGetValue(type, out var found)) return found;
                var chain = new List<Type>();
                for (var t = type; !IsEngineBase(t); t = t.BaseType) chain.Insert(0, t);
                var list = new List<FieldInfo>();
                foreach (var t in chain)
                    foreach (var f in t.GetFields(DeclaredInstance))
                        if (rule(f)) list.Add(f);
                return cache[type] = list.ToArray();
            }
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        internal static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];

        internal static bool IsSerializableType(Type t)
        {
            lock (s_SerializableType)
            {
                if (s_SerializableType.TryGetValue(t, out var known)) return known;
            }
            bool result;
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t)) result = true;
            else if (typeof(Delegate).IsAssignableFrom(t) || t.IsPointer || t.IsByRef) result = false;
            else if ((t.IsArray && t.GetArrayRank() == 1) || IsList(t))
            {
                var e = ElementType(t);
                result = !e.IsArray && !IsList(e) && IsSerializableType(e);
            }
            else if (t.IsAbstract || t.IsInterface || t.IsGenericTypeDefinition) result = false;
            else if (IsEngineType(t) && (t.Namespace ?? "").StartsWith("UnityEngine", StringComparison.Ordinal)) result = true;
            else if ((t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal)) result = false;
            else result = (t.Attributes & TypeAttributes.Serializable) != 0;
            lock (s_SerializableType) s_SerializableType[t] = result;
            return result;
        }

        // What a scene or prefab load leaves in serialized fields that were never set: "" for strings, empty
        // arrays and lists, and a fresh value for [Serializable] classes (Unity never leaves those null).
        internal static void FillDefaults(object obj, int depth = 0)
        {
            if (depth > 7) return;
            foreach (var f in SerializedFields(obj.GetType()))
            {
                var t = f.FieldType;
                if (f.GetValue(obj) is not null || typeof(Object).IsAssignableFrom(t)) continue;
                object value = t == typeof(string) ? "" : t.IsArray ? Array.CreateInstance(t.GetElementType(), 0)
                    : t.IsValueType ? null : NewInstance(t);
                if (value is null) continue;
                if (!t.IsArray && !IsList(t) && t != typeof(string) && !IsEngineType(t)) FillDefaults(value, depth + 1);
                f.SetValue(obj, value);
            }
        }

        internal static object NewInstance(Type type) =>
            type.IsValueType || type.GetConstructor(DeclaredInstance & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) is not null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
    }

    // One Object.Instantiate: copies field values, pointing references inside the copied hierarchy at the copies.
    internal sealed class CloneContext
    {
        private static readonly MethodInfo s_MemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        private static readonly Dictionary<Type, FieldInfo[]> s_StructRefs = new Dictionary<Type, FieldInfo[]>();

        internal readonly Dictionary<object, object> Map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

        internal static object NewInstance(Type type) => SerializationRules.NewInstance(type);

        internal void CopyFields(object from, object to)
        {
            foreach (var f in SerializationRules.CopiedFields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from)));
        }

        private object Copy(object value)
        {
            if (value is null) return null;
            if (value is Object o) return Map.TryGetValue(o, out var mapped) ? mapped : o;
            var t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string || value is Delegate) return value;
            if (t.IsValueType) return CopyStruct(value, t);
            // Each reference already copied in this Instantiate is reused, so two fields that
            // point at the same [Serializable] class instance still share one copy, and cycles end
            // here. Unity copies such plain classes inline by value, so each field would get its
            // own copy.
            if (Map.TryGetValue(value, out var done)) return done;
            if (value is Array array)
            {
                var e = t.GetElementType();
                if (t.GetArrayRank() == 1 && (e.IsPrimitive || e.IsEnum || e == typeof(string)))
                {
                    var plain = (Array)array.Clone();
                    Map[value] = plain;
                    return plain;
                }
                var lengths = new int[array.Rank];
                for (int d = 0; d < lengths.Length; d++) lengths[d] = array.GetLength(d);
                var copy = Array.CreateInstance(e, lengths);
                Map[value] = copy;
                if (array.Rank == 1)
                    for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i)), i);
                else Array.Copy(array, copy, array.Length);
                return copy;
            }
            if (SerializationRules.IsList(t))
            {
                var source = (IList)value;
                var list = (IList)Activator.CreateInstance(t, source.Count);
                Map[value] = list;
                foreach (var item in source) list.Add(Copy(item));
                return list;
            }
            bool deep = !t.IsAbstract && (SerializationRules.IsEngineType(t) || SerializationRules.IsSerializableType(t)) &&
                        !(t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal);
            if (!deep) return value;
            var clone = NewInstance(t);
            Map[value] = clone;
            CopyFields(value, clone);
            return clone;
        }

        // Structs are copied whole; their reference fields are then mapped like any other value.
        private object CopyStruct(object value, Type t)
        {
            FieldInfo[] refs;
            lock (s_StructRefs)
            {
                if (!s_StructRefs.TryGetValue(t, out refs))
                {
                    var list = new List<FieldInfo>();
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum && f.FieldType != typeof(string) && f.FieldType != t) list.Add(f);
                    s_StructRefs[t] = refs = list.ToArray();
                }
            }
            if (refs.Length == 0) return value;
            var copy = s_MemberwiseClone.Invoke(value, null);
            foreach (var f in refs) f.SetValue(copy, Copy(f.GetValue(value)));
            return copy;
        }
    }

    public static class JsonUtility
    {
        private const int MaxDepth = 10;

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj is null) return "";
            var sb = new StringBuilder();
            WriteObject(sb, obj, prettyPrint, 0, 0);
            return sb.ToString();
        }

        public static T FromJson<T>(string json)
        {
            var result = FromJson(json, typeof(T));
            return result is null ? default : (T)result;
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            var obj = SerializationRules.NewInstance(type);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            if (objectToOverwrite is null) throw new ArgumentNullException(nameof(objectToOverwrite));
            JsonDocument doc;
            try
            {
                doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip });
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            using (doc)
            {
                if (doc.RootElement.ValueKind != JsonValueKind.Object) throw new ArgumentException("JSON must represent an object type.");
                ReadFields(doc.RootElement, objectToOverwrite);
            }
        }

        // ---- reading

        private static void ReadFields(JsonElement json, object target)
        {
            foreach (var f in SerializationRules.SerializedFields(target.GetType()))
            {
                if (typeof(Object).IsAssignableFrom(f.FieldType) || !json.TryGetProperty(f.Name, out var e)) continue;
                f.SetValue(target, ReadValue(e, f.FieldType, f.GetValue(target)));
            }
        }

        private static object ReadValue(JsonElement e, Type t, object existing)
        {
            var kind = e.ValueKind;
            if (t == typeof(string))
                return kind == JsonValueKind.String ? e.GetString()
                    : kind == JsonValueKind.Number || kind == JsonValueKind.True || kind == JsonValueKind.False ? e.GetRawText()
                    : existing ?? "";
            if (t == typeof(bool))
                return kind == JsonValueKind.True ? true : kind == JsonValueKind.False ? false
                    : kind == JsonValueKind.Number ? e.GetDouble() != 0 : existing;
            if (t.IsEnum || t.IsPrimitive)
            {
                if (kind != JsonValueKind.Number) return existing;
                try
                {
                    if (t == typeof(float)) return (float)e.GetDouble();
                    if (t == typeof(double)) return e.GetDouble();
                    long l = e.TryGetInt64(out var whole) ? whole : (long)e.GetDouble();
                    if (t.IsEnum) return Enum.ToObject(t, l);
                    if (t == typeof(char)) return (char)l;
                    return Convert.ChangeType(l, t, CultureInfo.InvariantCulture);
                }
                catch (OverflowException) { return existing; }
            }
            if (t.IsArray || SerializationRules.IsList(t))
            {
                var et = SerializationRules.ElementType(t);
                var items = new List<object>();
                if (kind == JsonValueKind.Array)
                    foreach (var item in e.EnumerateArray()) items.Add(ReadValue(item, et, null));
                if (t.IsArray)
                {
                    var array = Array.CreateInstance(et, items.Count);
                    for (int i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                    return array;
                }
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in items) list.Add(item);
                return list;
            }
            if (typeof(Object).IsAssignableFrom(t) || !SerializationRules.IsSerializableType(t)) return existing;
            var target = existing ?? SerializationRules.NewInstance(t);
            if (kind == JsonValueKind.Object) ReadFields(e, target);
            return target;
        }

        // ---- writing

        private static void WriteObject(StringBuilder sb, object obj, bool pretty, int indent, int depth)
        {
            var fields = SerializationRules.SerializedFields(obj.GetType());
            if (fields.Length == 0) { sb.Append("{}"); return; }
            sb.Append('{');
            for (int i = 0; i < fields.Length; i++)
            {
                if (i > 0) sb.Append(',');
                NewLine(sb, pretty, indent + 1);
                Quote(sb, fields[i].Name);
                sb.Append(pretty ? ": " : ":");
                WriteValue(sb, fields[i].GetValue(obj), fields[i].FieldType, pretty, indent + 1, depth + 1);
            }
            NewLine(sb, pretty, indent);
            sb.Append('}');
        }

        private static void WriteValue(StringBuilder sb, object v, Type t, bool pretty, int indent, int depth)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                sb.Append(pretty ? "{\"instanceID\": " : "{\"instanceID\":").Append(v is Object o && o ? o.GetInstanceID() : 0).Append('}');
                return;
            }
            if (t == typeof(string)) { Quote(sb, (string)v ?? ""); return; }
            if (t == typeof(bool)) { sb.Append((bool)v ? "true" : "false"); return; }
            if (t.IsEnum) { sb.Append(Convert.ToInt64(v, CultureInfo.InvariantCulture)); return; }
            if (t == typeof(float)) { sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(double)) { sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture)); return; }
            if (t == typeof(char)) { sb.Append((int)(char)v); return; }
            if (t.IsPrimitive) { sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture)); return; }
            if (t.IsArray || SerializationRules.IsList(t))
            {
                var et = SerializationRules.ElementType(t);
                var items = (IList)v;
                if (items is null || items.Count == 0) { sb.Append("[]"); return; }
                sb.Append('[');
                for (int i = 0; i < items.Count; i++)
                {
                    if (i > 0) sb.Append(',');
                    NewLine(sb, pretty, indent + 1);
                    WriteValue(sb, items[i], et, pretty, indent + 1, depth);
                }
                NewLine(sb, pretty, indent);
                sb.Append(']');
                return;
            }
            if (depth > MaxDepth) { sb.Append("{}"); return; }
            WriteObject(sb, v ?? SerializationRules.NewInstance(t), pretty, indent, depth);
        }

        private static void NewLine(StringBuilder sb, bool pretty, int indent)
        {
            if (!pretty) return;
            sb.Append('\n').Append(' ', indent * 4);
        }

        private static void Quote(StringBuilder sb, string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            sb.Append('"');
        }
    }
}
