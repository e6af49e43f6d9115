// Stand-in for UnityEngine.SceneManagement: a scene is loaded by name as an empty scene; unloading destroys its objects.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string m_name;
        internal int m_handle;

        public string name { get { return m_name; } }
        public int handle { get { return m_handle; } }
        public bool isLoaded { get { return m_handle != 0 && SceneManager.loaded.Contains(m_handle); } }
        public bool IsValid() { return isLoaded; }

        public GameObject[] GetRootGameObjects()
        {
            int h = m_handle;
            return GameObject.sceneObjects().Where(g => g.transform.parent == null && g.m_scene.m_handle == h).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) { return a.m_handle == b.m_handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_handle != b.m_handle; }
        public override bool Equals(object o) { return o is Scene s && s == this; }
        public override int GetHashCode() { return m_handle; }
    }

    public static class SceneManager
    {
        private static readonly Dictionary<string, Scene> s_scenes = new Dictionary<string, Scene>();
        internal static readonly HashSet<int> loaded = new HashSet<int>();
        private static int s_nextHandle = 1;
        private static Scene s_active;

        internal static readonly Scene dontDestroyOnLoadScene = new Scene { m_name = "DontDestroyOnLoad", m_handle = -1 };

        /// <summary>The first scene, which the host starts the game in.</summary>
        public static Scene GetActiveScene()
        {
            if (s_active.m_handle == 0) s_active = create("Main");
            return s_active;
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            s_active = scene;
            return true;
        }

        public static Scene GetSceneByName(string name)
        {
            return s_scenes.TryGetValue(name, out Scene s) && s.isLoaded ? s : new Scene { m_name = name };
        }

        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (Scene s in s_scenes.Values.ToList()) unload(s);
            }
            Scene scene = create(name);
            if (mode == LoadSceneMode.Single) s_active = scene;
        }

        /// <summary>The scene is empty: the operation finishes on the next frame.</summary>
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            AsyncOperation op = new AsyncOperation();
            EngineLoop.frameUpdate += finish;
            void finish(float dt, float udt)
            {
                EngineLoop.frameUpdate -= finish;
                LoadScene(name, mode);
                op.complete();
            }
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string name) { return UnloadSceneAsync(GetSceneByName(name)); }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            AsyncOperation op = new AsyncOperation();
            if (!scene.isLoaded)
            {
                op.complete();
                return op;
            }
            EngineLoop.frameUpdate += finish;
            void finish(float dt, float udt)
            {
                EngineLoop.frameUpdate -= finish;
                unload(scene);
                op.complete();
            }
            return op;
        }

        private static Scene create(string name)
        {
            Scene scene = new Scene { m_name = name, m_handle = s_nextHandle++ };
            s_scenes[name] = scene;
            loaded.Add(scene.m_handle);
            return scene;
        }

        private static void unload(Scene scene)
        {
            foreach (GameObject go in scene.GetRootGameObjects()) Object.DestroyImmediate(go);
            loaded.Remove(scene.m_handle);
            s_scenes.Remove(scene.m_name);
            if (s_active == scene) s_active = s_scenes.Values.FirstOrDefault();
        }

        internal static void reset()
        {
            s_scenes.Clear();
            loaded.Clear();
            s_active = default(Scene);
        }
    }
}
