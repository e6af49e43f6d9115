// Stand-in for UnityEngine.Resources and TextAsset: prefab files (<path>.json) and text files under the Resources folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_bytes;

        public TextAsset() : this("") { }
        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }

        public string text { get { return Encoding.UTF8.GetString(m_bytes); } }
        public byte[] bytes { get { return m_bytes; } }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();

        // Prefabs a test gave (scene content with no prefab file here), kept until EngineLoop.Reset.
        private static readonly Dictionary<string, GameObject> s_given = new Dictionary<string, GameObject>();

        static Resources()
        {
            EngineLoop.reset += s_given.Clear;
        }

        /// <summary>
        /// For tests: the object a test built stands for the prefab at the path (scene content that has no
        /// prefab file here, such as a room or a character). It becomes a prefab asset, out of the scene;
        /// Load gives it until EngineLoop.Reset.
        /// </summary>
        public static void addPrefab(string path, GameObject prefab)
        {
            Serialization.makeAssetTree(prefab);
            s_given[path] = prefab;
        }

        /// <summary>The Resources folder: the game's src/Resources, copied beside the program.</summary>
        public static string rootPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type type)
        {
            string file = Path.Combine(rootPath, path);
            if (type == typeof(GameObject) || type == typeof(Object) && File.Exists(file + ".json"))
            {
                if (s_given.TryGetValue(path, out GameObject given)) return given;
                if (s_prefabs.TryGetValue(path, out GameObject cached)) return cached;
                if (!File.Exists(file + ".json")) return null;
                GameObject prefab = Serialization.loadPrefab(file + ".json", Path.GetFileName(path));
                s_prefabs[path] = prefab;
                return prefab;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in new[] { "", ".json", ".txt", ".bytes" })
                {
                    if (File.Exists(file + ext)) return new TextAsset(File.ReadAllBytes(file + ext)) { name = Path.GetFileName(path) };
                }
                return null;
            }
            // Art is missing here: a sprite, texture, sound or material path gives a blank placeholder.
            return Serialization.blankAsset(type, Path.GetFileName(path));
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation op = new AsyncOperation();
            op.complete();
            return op;
        }
    }
}
