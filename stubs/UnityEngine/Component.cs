// Stand-in for UnityEngine.Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        private GameObject m_gameObject;

        internal void attach(GameObject go) { m_gameObject = go; }

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

        public bool CompareTag(string t) { return m_gameObject.CompareTag(t); }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return m_gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return m_gameObject.GetComponentInParent<T>(); }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName, object value = null) { m_gameObject.SendMessage(methodName, value); }
    }

    public class Behaviour : Component
    {
        private bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (gameObject != null && gameObject.activeInHierarchy) EngineLoop.enabledChanged(this);
            }
        }

        internal void setEnabledQuietly(bool value) { m_enabled = value; }

        public bool isActiveAndEnabled { get { return m_enabled && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        public bool useGUILayout { get; set; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return EngineLoop.startCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            var m = EngineLoop.findMethod(GetType(), methodName);
            object result = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            Coroutine co = result is IEnumerator e ? StartCoroutine(e) : null;
            if (co != null) co.methodName = methodName;
            return co;
        }

        /// <summary>Stops the coroutines started by that method's name.</summary>
        public void StopCoroutine(string methodName) { EngineLoop.stopCoroutine(this, methodName); }

        public void StopCoroutine(Coroutine routine) { EngineLoop.stopCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { EngineLoop.stopCoroutine(this, routine); }
        public void StopAllCoroutines() { EngineLoop.stopAllCoroutines(this); }

        /// <summary>Calls the named method after the given seconds of game time.</summary>
        public void Invoke(string methodName, float time)
        {
            StartCoroutine(invokeLater(methodName, time));
        }

        private IEnumerator invokeLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            EngineLoop.sendMessage(this, methodName, null);
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            // Unity leaves a new ScriptableObject's name empty. This stub sets it to the type's
            // name, so code that reads name gets a non-empty value only here.
            so.name = type.Name;
            return so;
        }
    }
}
