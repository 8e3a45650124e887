// Part of the stand-in for the Unity engine: JsonUtility with Unity's serialization rules (public
// and [SerializeField] instance fields, never properties; nested [Serializable] classes, arrays,
// List<T>, enums as numbers; missing keys keep the initialisers; the top level is an object).
// An engine object field (Sprite, AudioClip, ...) written as {"name": "..."} becomes a blank
// placeholder of that name.
#pragma warning disable SYSLIB0050 // NonSerialized / [Serializable] are Unity's serialization markers
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    // Unity's rules for which fields and classes are serialized.
    static class Serial
    {
        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        internal static bool IsPlainSerializable(Type t) =>
            t.IsClass && !t.IsAbstract && !t.IsArray && (t.Attributes & TypeAttributes.Serializable) != 0 &&
            !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && !IsSystem(t);

        internal static bool IsSystem(Type t)
        {
            string n = t.Assembly.GetName().Name;
            return t.Assembly == typeof(object).Assembly || n.StartsWith("System") || n.StartsWith("Microsoft") || n == "netstandard";
        }

        internal static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        // Serialized fields, base class first, below UnityEngine.Object / MonoBehaviour.
        internal static List<FieldInfo> Fields(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(MonoBehaviour)
                 && t != typeof(ScriptableObject) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(ValueType); t = t.BaseType)
                chain.Insert(0, t);
            var l = new List<FieldInfo>();
            foreach (var t in chain)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) l.Add(f);
            return l;
        }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (typeof(MonoBehaviour).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            using var doc = Parse(json);
            // Unity's FromJson rejects every UnityEngine.Object type, ScriptableObject included,
            // but this stub builds a new ScriptableObject and fills it from the JSON.
            object o = typeof(ScriptableObject).IsAssignableFrom(type) ? ScriptableObject.CreateInstance(type) : Cloner.New(type);
            return Overwrite(doc.RootElement, o, 0);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (objectToOverwrite == null) throw new ArgumentNullException(nameof(objectToOverwrite));
            if (string.IsNullOrEmpty(json)) return;
            using var doc = Parse(json);
            Overwrite(doc.RootElement, objectToOverwrite, 0);
        }

        static JsonDocument Parse(string json)
        {
            JsonDocument doc;
            try { doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }); }
            catch (JsonException e) { throw new ArgumentException("JSON parse error: " + e.Message); }
            if (doc.RootElement.ValueKind != JsonValueKind.Object) { doc.Dispose(); throw new ArgumentException("JSON must represent an object type."); }
            return doc;
        }

        internal static object Overwrite(JsonElement e, object target, int depth)
        {
            if (e.ValueKind != JsonValueKind.Object || depth > 10) return target;
            foreach (var f in Serial.Fields(target.GetType()))
                if (e.TryGetProperty(f.Name, out var v))
                    f.SetValue(target, Read(v, f.FieldType, f.GetValue(target), depth + 1));
            return target;
        }

        static object Read(JsonElement e, Type t, object existing, int depth)
        {
            var k = e.ValueKind;
            try
            {
                if (t == typeof(string))
                    return k == JsonValueKind.String ? e.GetString() : k == JsonValueKind.Null ? null : k == JsonValueKind.Number || k == JsonValueKind.True || k == JsonValueKind.False ? e.GetRawText() : existing;
                if (t == typeof(bool))
                    return k == JsonValueKind.True ? true : k == JsonValueKind.False ? false : k == JsonValueKind.Number ? e.GetDouble() != 0 : existing;
                if (t.IsEnum)
                {
                    if (k == JsonValueKind.Number) return Enum.ToObject(t, e.TryGetInt64(out long l) ? l : (long)e.GetDouble());
                    if (k == JsonValueKind.String && Enum.TryParse(t, e.GetString(), true, out object r)) return r;
                    return existing;
                }
                if (t == typeof(char))
                    return k == JsonValueKind.Number ? (char)e.GetInt32() : k == JsonValueKind.String && e.GetString().Length > 0 ? e.GetString()[0] : existing;
                if (t.IsPrimitive || t == typeof(decimal))
                {
                    if (k == JsonValueKind.Number)
                        return e.TryGetInt64(out long l) ? Convert.ChangeType(l, t, CultureInfo.InvariantCulture) : Convert.ChangeType(Num(t, e.GetDouble()), t, CultureInfo.InvariantCulture);
                    if (k == JsonValueKind.String && double.TryParse(e.GetString(), NumberStyles.Float, CultureInfo.InvariantCulture, out double d))
                        return Convert.ChangeType(Num(t, d), t, CultureInfo.InvariantCulture);
                    return existing;
                }
                if (t.IsArray)
                {
                    if (k != JsonValueKind.Array) return existing;
                    var et = t.GetElementType();
                    var a = Array.CreateInstance(et, e.GetArrayLength());
                    int i = 0;
                    foreach (var x in e.EnumerateArray()) a.SetValue(Read(x, et, Default(et), depth + 1), i++);
                    return a;
                }
                if (Serial.IsList(t))
                {
                    if (k != JsonValueKind.Array) return existing;
                    var et = t.GetGenericArguments()[0];
                    var list = (IList)Activator.CreateInstance(t);
                    foreach (var x in e.EnumerateArray()) list.Add(Read(x, et, Default(et), depth + 1));
                    return list;
                }
                if (typeof(Object).IsAssignableFrom(t))
                {
                    // Unity reads object references by instance ID, which this stub has none of.
                    // So a Component, GameObject or abstract type keeps its current value, and a
                    // JSON null clears it.
                    if (k != JsonValueKind.Object || t.IsAbstract || typeof(Component).IsAssignableFrom(t) || t == typeof(GameObject)) return k == JsonValueKind.Null ? null : existing;
                    if (!e.TryGetProperty("name", out var n) && !typeof(ScriptableObject).IsAssignableFrom(t)) return existing;
                    var o = (Object)Cloner.New(t);
                    if (n.ValueKind == JsonValueKind.String) o.name = n.GetString();
                    return Overwrite(e, o, depth);
                }
                if (t.IsValueType)
                {
                    if (k != JsonValueKind.Object) return existing;
                    return Overwrite(e, existing ?? Activator.CreateInstance(t), depth);
                }
                if (Serial.IsPlainSerializable(t))
                {
                    if (k != JsonValueKind.Object) return existing;
                    return Overwrite(e, existing ?? Cloner.New(t), depth);
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException || ex is InvalidOperationException) { }
            return existing;
        }

        static object Num(Type t, double d) => t == typeof(float) || t == typeof(double) || t == typeof(decimal) ? d : Math.Truncate(d);
        static object Default(Type t) => t.IsValueType ? Activator.CreateInstance(t) : null;

        public static string ToJson(object obj) => ToJson(obj, false);

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            var ms = new MemoryStream();
            using (var w = new Utf8JsonWriter(ms, new JsonWriterOptions { Indented = prettyPrint, IndentSize = 4, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                WriteObject(w, obj, 0);
            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }

        static void WriteObject(Utf8JsonWriter w, object obj, int depth)
        {
            w.WriteStartObject();
            if (depth <= 10)
                foreach (var f in Serial.Fields(obj.GetType()))
                {
                    if (!Writable(f.FieldType)) continue;
                    w.WritePropertyName(f.Name);
                    Write(w, f.GetValue(obj), f.FieldType, depth + 1);
                }
            w.WriteEndObject();
        }

        /// <summary>
        /// Unity skips nested collections such as List&lt;List&lt;int&gt;&gt; or int[][], but this
        /// check recurses into element types, so such fields are written here.
        /// </summary>
        static bool Writable(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || typeof(Object).IsAssignableFrom(t) ||
            (t.IsArray && t.GetArrayRank() == 1 && Writable(t.GetElementType())) || (Serial.IsList(t) && Writable(t.GetGenericArguments()[0])) ||
            (t.IsValueType && !Serial.IsSystem(t)) || Serial.IsPlainSerializable(t);

        static void Write(Utf8JsonWriter w, object v, Type t, int depth)
        {
            if (t == typeof(string)) { w.WriteStringValue((string)v ?? ""); return; }
            if (t == typeof(bool)) { w.WriteBooleanValue((bool)v); return; }
            if (t.IsEnum) { w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture)); return; }
            if (t == typeof(char)) { w.WriteNumberValue((char)v); return; }
            if (t == typeof(float) || t == typeof(double) || t == typeof(decimal))
            {
                double d = Convert.ToDouble(v, CultureInfo.InvariantCulture);
                if (t == typeof(float)) w.WriteNumberValue(double.IsFinite(d) ? (float)d : 0f); else w.WriteNumberValue(double.IsFinite(d) ? d : 0);
                return;
            }
            if (t.IsPrimitive)
            {
                if (t == typeof(ulong)) w.WriteNumberValue((ulong)v); else w.WriteNumberValue(Convert.ToInt64(v, CultureInfo.InvariantCulture));
                return;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                var o = v as Object;
                if (o is null) w.WriteNullValue();
                else { w.WriteStartObject(); w.WriteString("name", o.name); w.WriteEndObject(); }
                return;
            }
            if (t.IsArray || Serial.IsList(t))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                w.WriteStartArray();
                if (v != null && depth <= 10) foreach (var x in (IList)v) Write(w, x, et, depth + 1);
                w.WriteEndArray();
                return;
            }
            WriteObject(w, v ?? Cloner.New(t), depth);
        }
    }
}
