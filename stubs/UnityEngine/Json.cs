// Stand-in for the Unity engine: JsonUtility over the public fields of [Serializable] classes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            if (obj == null) return "";
            var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream)) Write(w, obj, obj.GetType());
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        /// <summary>Null for null, empty or unparsable text; the object is made without a constructor.</summary>
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            // Text that fails to parse gives null in this stub, unlike Unity, whose FromJson
            // throws an ArgumentException for invalid JSON.
            try
            {
                using var doc = JsonDocument.Parse(json);
                if (doc.RootElement.ValueKind != JsonValueKind.Object) return default;
                return (T)Read(doc.RootElement, typeof(T));
            }
            catch (Exception) { return default; }
        }

        static Type ListItem(Type t) =>
            t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static bool Supported(Type t) =>
            t.IsPrimitive || ListItem(t) != null && ListItem(ListItem(t)) == null && Supported(ListItem(t))
            || t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Object).IsAssignableFrom(t) && ListItem(t) == null;

        static IEnumerable<FieldInfo> Fields(Type t)
        {
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (!f.IsInitOnly && Supported(f.FieldType)) yield return f;
        }

        static void Write(Utf8JsonWriter w, object v, Type t)
        {
            // Every primitive is written here as a whole number through Convert.ToInt64, so a
            // float loses its fraction and a bool becomes 1 or 0. Unity writes a float with its
            // fraction and a bool as true or false.
            if (t.IsPrimitive) w.WriteNumberValue(Convert.ToInt64(v));
            else if (ListItem(t) != null)
            {
                w.WriteStartArray();
                if (v != null) foreach (var x in (IEnumerable)v) Write(w, x, ListItem(t));
                w.WriteEndArray();
            }
            else
            {
                w.WriteStartObject();
                if (v != null)
                    foreach (var f in Fields(t)) { w.WritePropertyName(f.Name); Write(w, f.GetValue(v), f.FieldType); }
                w.WriteEndObject();
            }
        }

        static object Read(JsonElement e, Type t)
        {
            if (t.IsPrimitive) return Convert.ChangeType(e.GetDouble(), t);
            var item = ListItem(t);
            if (item != null)
            {
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                foreach (var x in e.EnumerateArray()) list.Add(Read(x, item));
                return list;
            }
            var obj = RuntimeHelpers.GetUninitializedObject(t);
            foreach (var f in Fields(t))
                if (e.TryGetProperty(f.Name, out var value)) f.SetValue(obj, Read(value, f.FieldType));
            return obj;
        }
    }
}
