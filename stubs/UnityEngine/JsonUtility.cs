// Stand-in for UnityEngine.JsonUtility, on Unity's rules: the serialized fields (public or [SerializeField]) of
// [Serializable] types, arrays and lists; no dictionaries, no properties; enums as numbers; a null string,
// array or class is written empty.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public static class JsonUtility
    {
        private const int MaxDepth = 10;

        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            StringBuilder sb = new StringBuilder();
            writeObject(sb, obj, obj.GetType(), 0);
            if (!prettyPrint) return sb.ToString();
            using (JsonDocument doc = JsonDocument.Parse(sb.ToString()))
            {
                return JsonSerializer.Serialize(doc.RootElement, new JsonSerializerOptions { WriteIndented = true });
            }
        }

        public static T FromJson<T>(string json) { return (T)FromJson(json, typeof(T)); }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json)) return null;
            // Unity's FromJson throws an ArgumentException for types derived from
            // UnityEngine.Object, such as MonoBehaviour or ScriptableObject. This stub has no such
            // check: it builds any type through Activator, including one with a non-public
            // parameterless constructor, and fills its fields.
            object obj = Activator.CreateInstance(type, true);
            FromJsonOverwrite(json, obj);
            return obj;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            using (JsonDocument doc = JsonDocument.Parse(json))
            {
                readInto(doc.RootElement, objectToOverwrite);
            }
        }

        // ---- Writing -------------------------------------------------------------------------

        private static void writeObject(StringBuilder sb, object obj, Type type, int depth)
        {
            sb.Append('{');
            bool first = true;
            foreach (FieldInfo f in Serialization.serializedFields(type))
            {
                if (!first) sb.Append(',');
                first = false;
                writeString(sb, f.Name);
                sb.Append(':');
                writeValue(sb, f.GetValue(obj), f.FieldType, depth + 1);
            }
            sb.Append('}');
        }

        private static void writeValue(StringBuilder sb, object v, Type t, int depth)
        {
            if (t == typeof(string)) writeString(sb, (string)v ?? "");
            else if (t == typeof(bool)) sb.Append((bool)v ? "true" : "false");
            else if (t.IsEnum) sb.Append(Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            else if (t == typeof(float)) sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t == typeof(double)) sb.Append(((double)v).ToString("R", CultureInfo.InvariantCulture));
            else if (t.IsPrimitive) sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
            else if (typeof(Object).IsAssignableFrom(t)) sb.Append("{\"instanceID\":").Append(v is Object o && o ? o.GetInstanceID() : 0).Append('}');
            else if (t.IsArray || isList(t))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                sb.Append('[');
                if (v != null && depth < MaxDepth)
                {
                    bool first = true;
                    foreach (object e in (IEnumerable)v)
                    {
                        if (!first) sb.Append(',');
                        first = false;
                        writeValue(sb, e, et, depth + 1);
                    }
                }
                sb.Append(']');
            }
            else if (depth >= MaxDepth) sb.Append("{}");
            else writeObject(sb, v ?? Activator.CreateInstance(t, true), t, depth);
        }

        private static void writeString(StringBuilder sb, string s)
        {
            sb.Append(JsonSerializer.Serialize(s));
        }

        private static bool isList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        // ---- Reading -------------------------------------------------------------------------

        private static void readInto(JsonElement e, object obj)
        {
            if (e.ValueKind != JsonValueKind.Object) return;
            foreach (FieldInfo f in Serialization.serializedFields(obj.GetType()))
            {
                if (!e.TryGetProperty(f.Name, out JsonElement v)) continue;
                if (typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                f.SetValue(obj, readValue(v, f.FieldType, f.GetValue(obj)));
            }
        }

        private static object readValue(JsonElement v, Type t, object current)
        {
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : current;
            if (t == typeof(bool)) return v.ValueKind == JsonValueKind.True || (v.ValueKind != JsonValueKind.False && current is bool b && b);
            if (t.IsEnum) return v.ValueKind == JsonValueKind.Number ? Enum.ToObject(t, v.GetInt64()) : current;
            if (t.IsPrimitive)
            {
                if (v.ValueKind != JsonValueKind.Number) return current;
                if (t == typeof(long)) return v.GetInt64();
                if (t == typeof(ulong)) return v.GetUInt64();
                return Convert.ChangeType(v.GetDouble(), t, CultureInfo.InvariantCulture);
            }
            if (t.IsArray || isList(t))
            {
                if (v.ValueKind != JsonValueKind.Array) return current;
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (JsonElement item in v.EnumerateArray())
                {
                    list.Add(readValue(item, et, et.IsValueType ? Activator.CreateInstance(et) : et == typeof(string) ? "" : null));
                }
                if (!t.IsArray) return list;
                Array a = Array.CreateInstance(et, list.Count);
                list.CopyTo(a, 0);
                return a;
            }
            object obj = current ?? Activator.CreateInstance(t, true);
            readInto(v, obj);
            return obj;
        }
    }
}
