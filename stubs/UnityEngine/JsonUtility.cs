// Stand-in for Unity's serializer rules and UnityEngine.JsonUtility (over Newtonsoft.Json): which
// fields are serialized, filling serialized fields as Unity does (no nulls), copying them for
// Instantiate, and JSON reading/writing with ISerializationCallbackReceiver.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    internal static class Serializer
    {
        const int MaxDepth = 10;
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Type[] roots = { typeof(object), typeof(ValueType), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

        /// A new instance as Unity's serializer makes it: by the parameterless constructor when there is one.
        internal static object Create(Type t)
        {
            bool ctor = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
            return ctor ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
        }

        internal static Type FindType(string name, Type baseType)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                .FirstOrDefault(t => (t.Name == name || t.FullName == name) && baseType.IsAssignableFrom(t) && !t.IsAbstract);
        }

        /// The fields Unity serializes: public or [SerializeField], not static, readonly or [NonSerialized],
        /// of a serializable type; base classes' fields first.
        internal static FieldInfo[] Fields(Type type)
        {
            if (fields.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !roots.Contains(t); t = t.BaseType)
                list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType)));
            return fields[type] = list.ToArray();
        }

        internal static Type Element(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 ? t.GetElementType() : null;
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        }
        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            var e = Element(t);
            return e != null ? Element(e) == null && Serializable(e) : Custom(t);
        }
        /// A [Serializable] class or struct of the game or the engine (not a System type, delegate or Unity object).
        internal static bool Custom(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsAbstract || t.IsInterface || t.IsArray || Element(t) != null) return false;
            if (typeof(Object).IsAssignableFrom(t) || typeof(Delegate).IsAssignableFrom(t) || t.IsGenericTypeDefinition) return false;
            if (t.Namespace == "UnityEngine.Events") return true;
            return t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }

        /// As Unity's serializer leaves them: no serialized string, list, array or class field is null.
        internal static void FillDefaults(object o, int depth = 0)
        {
            foreach (var f in Fields(o.GetType()))
            {
                Type t = f.FieldType;
                object v = f.GetValue(o);
                if (v == null)
                {
                    if (t == typeof(string)) v = "";
                    else if (t.IsArray && Element(t) != null) v = Array.CreateInstance(t.GetElementType(), 0);
                    else if (Element(t) != null || Custom(t) && depth < MaxDepth) v = Create(t);
                    else continue;
                    f.SetValue(o, v);
                }
                if (Custom(t) && depth < MaxDepth && !(t.Namespace ?? "").StartsWith("UnityEngine"))
                {
                    FillDefaults(v, depth + 1);
                    if (t.IsValueType) f.SetValue(o, v);
                }
            }
        }

        /// Copies the serialized fields of src into dst (same type), deep for serializable values;
        /// references to Unity objects go through remap.
        internal static void CopyFields(object src, object dst, Func<Object, Object> remap, int depth = 0)
        {
            (src as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, Copy(f.GetValue(src), remap, depth));
            (dst as ISerializationCallbackReceiver)?.OnAfterDeserialize();
        }
        static object Copy(object v, Func<Object, Object> remap, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return remap(o);
            Type t = v.GetType();
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(Copy(a.GetValue(i), remap, depth), i);
                return copy;
            }
            if (Element(t) != null)
            {
                var list = (IList)Create(t);
                foreach (var e in (IList)v) list.Add(Copy(e, remap, depth));
                return list;
            }
            if (!Custom(t) || depth >= MaxDepth) return v;
            var n = Create(t);
            CopyFields(v, n, remap, depth + 1);
            return n;
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }
        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var sw = new StringWriter();
            using (var w = new JsonTextWriter(sw) { Formatting = prettyPrint ? Formatting.Indented : Formatting.None, Indentation = 4 })
                WriteObject(w, obj, 0);
            return sw.ToString();
        }

        static void WriteObject(JsonWriter w, object o, int depth)
        {
            (o as ISerializationCallbackReceiver)?.OnBeforeSerialize();
            w.WriteStartObject();
            foreach (var f in Serializer.Fields(o.GetType()))
            {
                w.WritePropertyName(f.Name);
                WriteValue(w, f.GetValue(o), f.FieldType, depth + 1);
            }
            w.WriteEndObject();
        }

        static void WriteValue(JsonWriter w, object v, Type t, int depth)
        {
            Type e = Serializer.Element(t);
            // A reference to a Unity object is written as a single value from Resources.NameOf;
            // Unity's JsonUtility writes it as an object holding the instanceID.
            if (typeof(Object).IsAssignableFrom(t)) w.WriteValue(Resources.NameOf((Object)v));
            else if (t == typeof(string)) w.WriteValue((string)v ?? "");
            else if (t.IsEnum) w.WriteValue(Convert.ToInt64(v));
            else if (t == typeof(char)) w.WriteValue((int)(char)v);
            else if (t.IsPrimitive) w.WriteValue(v);
            else if (e != null)
            {
                w.WriteStartArray();
                if (v != null) foreach (var x in (IEnumerable)v) WriteValue(w, x, e, depth);
                w.WriteEndArray();
            }
            else if (depth > 10) { w.WriteStartObject(); w.WriteEndObject(); }
            else WriteObject(w, v ?? Serializer.Create(t), depth);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json)) return;
            ReadObject(JObject.Parse(json), objectToOverwrite, 0);
        }

        static object ReadObject(JObject j, object o, int depth)
        {
            foreach (var f in Serializer.Fields(o.GetType()))
                if (j.TryGetValue(f.Name, out var token)) f.SetValue(o, ReadValue(token, f.FieldType, f.GetValue(o), depth + 1));
            Serializer.FillDefaults(o);
            (o as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return o;
        }

        static object ReadValue(JToken token, Type t, object existing, int depth)
        {
            Type e = Serializer.Element(t);
            if (typeof(Object).IsAssignableFrom(t)) return Resources.Resolve(token.Type == JTokenType.String ? (string)token : null, t);
            if (t == typeof(string)) return token.Type == JTokenType.Null ? "" : token.ToString();
            if (t.IsEnum) return token.Type == JTokenType.String ? Enum.Parse(t, (string)token) : Enum.ToObject(t, token.ToObject<long>());
            if (t == typeof(char)) return token.Type == JTokenType.String ? ((string)token)[0] : (char)token.ToObject<int>();
            if (t.IsPrimitive) return token.ToObject(t);
            if (e != null)
            {
                var items = (token as JArray ?? new JArray()).Select(x => ReadValue(x, e, null, depth)).ToArray();
                if (t.IsArray)
                {
                    var a = Array.CreateInstance(e, items.Length);
                    for (int i = 0; i < items.Length; i++) a.SetValue(items[i], i);
                    return a;
                }
                var list = (IList)Serializer.Create(t);
                foreach (var x in items) list.Add(x);
                return list;
            }
            if (!(token is JObject jo) || depth > 10) return existing;
            return ReadObject(jo, existing ?? Serializer.Create(t), depth);
        }
    }
}
