// Stand-in for UnityEngine.Object: names, "fake null" once destroyed, Instantiate, Destroy, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int s_nextId = 1;

        private string m_name;
        internal bool m_destroyed;
        internal readonly int m_instanceId = s_nextId++;

        public virtual string name
        {
            get { return m_name ?? ""; }
            set { m_name = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID() { return m_instanceId; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        // Destroyed objects compare equal to null, as Unity's do.
        private static bool isNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

        public static implicit operator bool(Object o) { return !isNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            bool an = isNull(a), bn = isNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && isNull(this); }
        public override int GetHashCode() { return m_instanceId; }

        // ---- Instantiate -------------------------------------------------------------------

        public static Object Instantiate(Object original)
        {
            return Serialization.instantiate(original, null, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Serialization.instantiate(original, parent, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            // instantiateInWorldSpace is ignored here; in Unity it chooses whether the copy keeps
            // its world position or its local position under the parent.
            return Serialization.instantiate(original, parent, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Serialization.instantiate(original, null, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Serialization.instantiate(original, parent, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Serialization.instantiate(original, null, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Serialization.instantiate(original, parent, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            // worldPositionStays is ignored here as well.
            return (T)Serialization.instantiate(original, parent, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Serialization.instantiate(original, null, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Serialization.instantiate(original, parent, position, rotation);
        }

        // ---- Destroy -------------------------------------------------------------------------

        /// <summary>Destroys at the end of the frame (or after t seconds of game time).</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (isNull(obj)) return;
            EngineLoop.scheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (isNull(obj)) return;
            // allowDestroyingAssets is ignored here, so an asset is destroyed like any object;
            // Unity refuses to destroy an asset unless it is true.
            EngineLoop.destroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // The root of a child's hierarchy is moved here; Unity only accepts root objects or
            // their components and warns for others.
            if (go != null) go.transform.root.gameObject.m_scene = SceneManagement.SceneManager.dontDestroyOnLoadScene;
        }

        // ---- Find ----------------------------------------------------------------------------

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return findAll(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return findAll(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return findAll(type).ToArray();
        }

        // Components and GameObjects of the scene on active objects, as Unity's Find functions see them.
        private static IEnumerable<Object> findAll(Type type)
        {
            foreach (GameObject go in GameObject.sceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.componentList)
                {
                    if (type.IsInstanceOfType(c)) yield return c;
                }
            }
        }
    }

    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 52, HideAndDontSave = 61 }
}
