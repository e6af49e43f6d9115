// Stand-in for UnityEngine.GameObject: components, activation, Find. Every GameObject's transform is a RectTransform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // Every GameObject of the scene (not prefab assets), in creation order.
        private static readonly List<GameObject> s_sceneObjects = new List<GameObject>();

        internal readonly List<Component> componentList = new List<Component>();
        private readonly RectTransform m_transform;
        private bool m_activeSelf = true;
        internal bool m_isAsset;
        internal SceneManagement.Scene m_scene;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_isAsset = Serialization.buildingAsset;
            m_scene = SceneManagement.SceneManager.GetActiveScene();
            m_transform = new RectTransform();
            m_transform.attach(this);
            componentList.Add(m_transform);
            if (!m_isAsset) s_sceneObjects.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        internal static List<GameObject> sceneObjects() { return s_sceneObjects.Where(g => !g.m_destroyed).ToList(); }

        internal static void forget(GameObject go) { s_sceneObjects.Remove(go); }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public SceneManagement.Scene scene { get { return transform.root.gameObject.m_scene; } }
        public bool isStatic { get; set; }

        public bool CompareTag(string t) { return tag == t; }

        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (m_destroyed || m_isAsset || !m_activeSelf) return false;
                Transform p = m_transform.parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        // Active in the hierarchy, counting a prefab asset's own active flags as the scene would.
        internal bool activeIgnoringAsset
        {
            get { return m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeIgnoringAsset); }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value || m_destroyed) return;
            if (m_isAsset)
            {
                m_activeSelf = value;
                return;
            }
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            bool isActive = activeInHierarchy;
            if (!wasActive && isActive) EngineLoop.activateTree(this);
            else if (wasActive && !isActive) EngineLoop.deactivateTree(this);
        }

        // ---- Components ----------------------------------------------------------------------

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            Component c = Serialization.addComponent(this, componentType);
            if (m_isAsset) return c;
            Serialization.fillPlaceholders(c);
            if (activeInHierarchy) EngineLoop.awakeNew(this);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in componentList)
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }

        public Component[] GetComponents(Type type)
        {
            return componentList.Where(c => !c.m_destroyed && type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            List<Component> found = new List<Component>();
            if (!includeInactive && m_transform.parent != null && !m_transform.parent.gameObject.activeIgnoringAsset) return found.ToArray();
            collect(this, type, includeInactive, found);
            return found.ToArray();
        }

        private static void collect(GameObject go, Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !go.m_activeSelf) return;
            found.AddRange(go.GetComponents(type));
            foreach (Transform child in go.m_transform.children) collect(child.gameObject, type, includeInactive, found);
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }

        /// <summary>
        /// Inactive objects are searched too, whereas Unity's overload without includeInactive
        /// skips components on inactive GameObjects.
        /// </summary>
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = m_transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        /// <summary>
        /// includeInactive is ignored, and every parent is searched, whereas Unity leaves out
        /// inactive GameObjects when it is false.
        /// </summary>
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            for (Transform t = m_transform; t != null; t = t.parent) found.AddRange(t.gameObject.GetComponents<T>());
            return found.ToArray();
        }

        // ---- Find ----------------------------------------------------------------------------

        /// <summary>An active GameObject by name, or by a path of names from a root.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in sceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (name.Contains("/"))
                {
                    if (go.transform.parent != null) continue;
                    string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                    if (go.name != parts[0]) continue;
                    Transform t = parts.Length > 1 ? go.transform.Find(parts[1]) : go.transform;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                else if (go.name == name) return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            // A tag that is not defined just gives null in this stub, whereas Unity throws because
            // the tag must be defined in the Tag Manager.
            return sceneObjects().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return sceneObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
        }

        /// <summary>
        /// Components with no matching method are skipped silently, whereas Unity's default
        /// RequireReceiver option logs an error when no component receives the message.
        /// </summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (Component c in componentList.ToList()) EngineLoop.sendMessage(c, methodName, value);
        }
    }
}
