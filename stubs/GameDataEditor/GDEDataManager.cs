// Stand-in for the GameDataEditor runtime (GDEDataManager and IGDEData, the base of the generated GDE*Data classes): loads the game-data file from Resources and reads each item's fields by key.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

namespace GameDataEditor
{
    /// <summary>
    /// The data file is JSON: schema name -> { "defaults": { field: value }, "items": { key: { field: value } } }.
    /// A field an item leaves out takes its schema's default, else the type's default ("" for a string).
    /// The generated class of schema S is named GDE{S}Data.
    /// </summary>
    public static class GDEDataManager
    {
        internal class Schema
        {
            public Dictionary<string, object> defaults = new Dictionary<string, object>();
            public Dictionary<string, Dictionary<string, object>> items = new Dictionary<string, Dictionary<string, object>>();
        }

        private static Dictionary<string, Schema> s_schemas = new Dictionary<string, Schema>();

        /// <summary>Loads the TextAsset at dataFilePath from Resources; false when it is missing or unreadable. No decoding: encrypted data fails.</summary>
        public static bool Init(string dataFilePath, bool encrypted)
        {
            if (encrypted) return false;
            TextAsset asset = Resources.Load<TextAsset>(dataFilePath);
            if (asset == null) return false;
            try
            {
                Dictionary<string, Schema> schemas = new Dictionary<string, Schema>();
                using (JsonDocument doc = JsonDocument.Parse(asset.text))
                {
                    foreach (JsonProperty s in doc.RootElement.EnumerateObject())
                    {
                        Schema schema = new Schema();
                        if (s.Value.TryGetProperty("defaults", out JsonElement defaults)) schema.defaults = readFields(defaults);
                        if (s.Value.TryGetProperty("items", out JsonElement items))
                        {
                            foreach (JsonProperty item in items.EnumerateObject()) schema.items[item.Name] = readFields(item.Value);
                        }
                        schemas[s.Name] = schema;
                    }
                }
                s_schemas = schemas;
                return true;
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException)
            {
                return false;
            }
        }

        /// <summary>Every item of T's schema, in the file's order.</summary>
        public static List<T> GetAllItems<T>() where T : IGDEData
        {
            List<T> result = new List<T>();
            Schema schema = getSchema(typeof(T));
            if (schema == null) return result;
            foreach (string key in schema.items.Keys) result.Add((T)Activator.CreateInstance(typeof(T), key));
            return result;
        }

        /// <summary>A random item of T's schema, or null when it has none.</summary>
        public static T GetRandom<T>() where T : IGDEData
        {
            List<T> all = GetAllItems<T>();
            return all.Count == 0 ? null : all[UnityEngine.Random.Range(0, all.Count)];
        }

        internal static Schema getSchema(Type type)
        {
            string name = type.Name;
            if (name.StartsWith("GDE") && name.EndsWith("Data")) name = name.Substring(3, name.Length - 7);
            return s_schemas.TryGetValue(name, out Schema schema) ? schema : null;
        }

        private static Dictionary<string, object> readFields(JsonElement e)
        {
            Dictionary<string, object> fields = new Dictionary<string, object>();
            foreach (JsonProperty f in e.EnumerateObject())
            {
                switch (f.Value.ValueKind)
                {
                    case JsonValueKind.String: fields[f.Name] = f.Value.GetString(); break;
                    case JsonValueKind.Number: fields[f.Name] = f.Value.GetDouble(); break;
                    case JsonValueKind.True: fields[f.Name] = true; break;
                    case JsonValueKind.False: fields[f.Name] = false; break;
                }
            }
            return fields;
        }
    }

    /// <summary>Base of the generated data classes: the item of the class's schema with this key (all defaults when no item has it).</summary>
    public abstract class IGDEData
    {
        private readonly Dictionary<string, object> m_fields;
        private readonly Dictionary<string, object> m_defaults;
        private Dictionary<string, GameObject> m_objects;

        public string Key { get; private set; }

        protected IGDEData(string key)
        {
            Key = key;
            GDEDataManager.Schema schema = GDEDataManager.getSchema(GetType());
            if (schema != null)
            {
                m_defaults = schema.defaults;
                if (key != null) schema.items.TryGetValue(key, out m_fields);
            }
        }

        private object get(string field)
        {
            if (m_fields != null && m_fields.TryGetValue(field, out object value)) return value;
            if (m_defaults != null && m_defaults.TryGetValue(field, out value)) return value;
            return null;
        }

        protected string getString(string field)
        {
            object v = get(field);
            return v == null ? "" : Convert.ToString(v, CultureInfo.InvariantCulture);
        }

        protected int getInt(string field)
        {
            object v = get(field);
            return v is double d ? (int)d : 0;
        }

        protected float getFloat(string field)
        {
            object v = get(field);
            return v is double d ? (float)d : 0f;
        }

        protected bool getBool(string field)
        {
            return get(field) is bool b && b;
        }

        /// <summary>A GameObject field holds the Resources path of a prefab, loaded on the first read.</summary>
        protected GameObject getGameObject(string field)
        {
            if (m_objects == null) m_objects = new Dictionary<string, GameObject>();
            if (!m_objects.TryGetValue(field, out GameObject obj))
            {
                string path = getString(field);
                obj = path.Length == 0 ? null : Resources.Load<GameObject>(path);
                m_objects[field] = obj;
            }
            return obj;
        }
    }
}
