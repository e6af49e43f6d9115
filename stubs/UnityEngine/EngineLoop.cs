// Stand-in for Unity's player loop: the host (or a test) runs it one frame at a time.
// Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy and the application messages are
// found by name on MonoBehaviours, as Unity does; coroutines and end-of-frame destruction run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private class Pending { public Object target; public float time; }

        private static readonly HashSet<Component> s_awoken = new HashSet<Component>();
        private static readonly List<MonoBehaviour> s_toStart = new List<MonoBehaviour>();
        private static readonly HashSet<MonoBehaviour> s_started = new HashSet<MonoBehaviour>();
        private static readonly List<Pending> s_toDestroy = new List<Pending>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();

        /// <summary>Called once a frame after Update, with the scaled and unscaled delta (tweens, service callbacks).</summary>
        public static event Action<float, float> frameUpdate;

        /// <summary>Called by Reset after the scene is cleared (tweens drop theirs).</summary>
        public static event Action reset;

        /// <summary>Set by Application.Quit: the host stops running frames.</summary>
        public static bool quitRequested { get; internal set; }

        // ---- Frames --------------------------------------------------------------------------

        /// <summary>Runs one frame of deltaTime seconds of real time.</summary>
        public static void Step(float deltaTime)
        {
            // No FixedUpdate is sent anywhere in this loop, unlike Unity, which runs FixedUpdate
            // at fixedDeltaTime steps before Update.
            Time.advance(deltaTime);
            runStarts();
            foreach (MonoBehaviour b in liveBehaviours()) call(b, "Update");
            resumeCoroutines(false);
            frameUpdate?.Invoke(Time.deltaTime, Time.unscaledDeltaTime);
            foreach (MonoBehaviour b in liveBehaviours()) call(b, "LateUpdate");
            resumeCoroutines(true);
            destroyPending();
        }

        /// <summary>Runs frames of deltaTime until the given seconds of real time have passed.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-6f && !quitRequested; t += deltaTime) Step(deltaTime);
        }

        /// <summary>Sends OnApplicationQuit to every live behaviour, as Unity does when the player closes.</summary>
        public static void Quit()
        {
            foreach (MonoBehaviour b in allBehaviours()) call(b, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour b in allBehaviours()) call(b, "OnApplicationPause", paused);
        }

        /// <summary>Destroys every object of the scene and resets the clock (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.sceneObjects().Where(g => g.transform.parent == null)) destroyNow(go);
            s_toDestroy.Clear();
            s_coroutines.Clear();
            s_toStart.Clear();
            Time.reset();
            quitRequested = false;
            SceneManagement.SceneManager.reset();
            reset?.Invoke();
        }

        private static List<MonoBehaviour> allBehaviours()
        {
            return GameObject.sceneObjects().SelectMany(g => g.componentList).OfType<MonoBehaviour>().Where(b => !b.m_destroyed).ToList();
        }

        private static List<MonoBehaviour> liveBehaviours()
        {
            return allBehaviours().Where(b => b.isActiveAndEnabled && s_started.Contains(b)).ToList();
        }

        private static void runStarts()
        {
            while (s_toStart.Count > 0)
            {
                List<MonoBehaviour> batch = s_toStart.Where(b => !b.m_destroyed && b.isActiveAndEnabled).ToList();
                s_toStart.RemoveAll(b => b.m_destroyed || b.isActiveAndEnabled);
                if (batch.Count == 0) break;
                foreach (MonoBehaviour b in batch)
                {
                    if (!s_started.Add(b)) continue;
                    object r = call(b, "Start");
                    if (r is IEnumerator e) startCoroutine(b, e);
                }
            }
        }

        // ---- Messages ------------------------------------------------------------------------

        internal static MethodInfo findMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            if (s_methods.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            }
            s_methods[key] = found;
            return found;
        }

        private static object call(Component c, string name, object arg = null)
        {
            MethodInfo m = c is MonoBehaviour ? findMethod(c.GetType(), name) : null;
            if (m == null) return null;
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void sendMessage(Component c, string name, object arg)
        {
            if (!(c is MonoBehaviour)) return;
            MethodInfo m = findMethod(c.GetType(), name);
            if (m == null) return;
            object r = call(c, name, arg);
            if (r is IEnumerator e) startCoroutine((MonoBehaviour)c, e);
        }

        // ---- Activation ----------------------------------------------------------------------

        /// <summary>Awake (once) then OnEnable, for a component on an object active in the hierarchy.</summary>
        internal static void awake(Component c)
        {
            if (s_awoken.Add(c)) call(c, "Awake");
            if (c.m_destroyed || !c.gameObject.activeInHierarchy) return;
            if (c is Behaviour b && b.enabled) enable(b);
        }

        private static void enable(Behaviour b)
        {
            call(b, "OnEnable");
            if (b is MonoBehaviour mb && !s_started.Contains(mb) && !s_toStart.Contains(mb)) s_toStart.Add(mb);
        }

        internal static void enabledChanged(Behaviour b)
        {
            // A behaviour not yet awoken gets Awake here even when its GameObject is inactive in
            // the hierarchy, because awake calls Awake before checking activity. Unity defers
            // Awake until the object becomes active.
            if (!s_awoken.Contains(b)) { awake(b); return; }
            if (b.enabled) enable(b);
            else call(b, "OnDisable");
        }

        internal static void activateTree(GameObject go)
        {
            if (!go.activeSelf || go.m_destroyed) return;
            foreach (Component c in go.componentList.ToList())
            {
                if (!c.m_destroyed && go.activeInHierarchy && !(c is Transform)) awake(c);
            }
            foreach (Transform child in go.transform.children.ToList()) activateTree(child.gameObject);
        }

        /// <summary>Awake and OnEnable for the components just added to an active object.</summary>
        internal static void awakeNew(GameObject go)
        {
            foreach (Component c in go.componentList.ToList())
            {
                if (!(c is Transform) && !c.m_destroyed && !s_awoken.Contains(c) && go.activeInHierarchy) awake(c);
            }
        }

        internal static void deactivateTree(GameObject go)
        {
            if (!go.activeSelf) return;
            foreach (Transform child in go.transform.children.ToList()) deactivateTree(child.gameObject);
            foreach (Component c in go.componentList.ToList())
            {
                if (c is Behaviour b && b.enabled && s_awoken.Contains(c)) call(b, "OnDisable");
                if (c is MonoBehaviour mb) stopAllCoroutines(mb);
            }
        }

        internal static void parentChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (!wasActive && isActive) activateTree(go);
            else if (wasActive && !isActive)
            {
                // The object already reads as inactive: send OnDisable to what was enabled.
                foreach (Component c in go.GetComponentsInChildren<Component>(true))
                {
                    if (c is Behaviour b && b.enabled && s_awoken.Contains(c)) call(b, "OnDisable");
                    if (c is MonoBehaviour mb) stopAllCoroutines(mb);
                }
            }
        }

        // ---- Destruction ---------------------------------------------------------------------

        internal static void scheduleDestroy(Object obj, float delay)
        {
            if (s_toDestroy.Any(p => ReferenceEquals(p.target, obj))) return;
            s_toDestroy.Add(new Pending { target = obj, time = Time.time + delay });
        }

        private static void destroyPending()
        {
            List<Pending> due = s_toDestroy.Where(p => p.time <= Time.time).ToList();
            s_toDestroy.RemoveAll(p => p.time <= Time.time);
            foreach (Pending p in due) destroyNow(p.target);
        }

        internal static void destroyNow(Object obj)
        {
            if (obj.m_destroyed) return;
            // Destroying a Transform here destroys its whole GameObject, whereas Unity refuses to
            // destroy a Transform and logs an error.
            if (obj is GameObject go) destroyGameObject(go);
            else if (obj is Transform t) destroyGameObject(t.gameObject);
            else if (obj is Component c) destroyComponent(c, true);
            else obj.m_destroyed = true;
        }

        private static void destroyGameObject(GameObject go)
        {
            if (go.m_destroyed) return;
            bool active = go.activeInHierarchy;
            foreach (Transform child in go.transform.children.ToList()) destroyGameObject(child.gameObject);
            foreach (Component c in go.componentList.ToList())
            {
                if (!(c is Transform)) destroyComponent(c, active);
            }
            Transform parent = go.transform.parent;
            if (parent != null) parent.children.Remove(go.transform);
            go.transform.m_destroyed = true;
            go.m_destroyed = true;
            GameObject.forget(go);
        }

        private static void destroyComponent(Component c, bool active)
        {
            if (c.m_destroyed) return;
            bool awoken = s_awoken.Contains(c);
            if (awoken && active && c is Behaviour b && b.enabled) call(b, "OnDisable");
            if (awoken) call(c, "OnDestroy");
            if (c is MonoBehaviour mb)
            {
                stopAllCoroutines(mb);
                s_started.Remove(mb);
                s_toStart.Remove(mb);
            }
            s_awoken.Remove(c);
            c.gameObject.componentList.Remove(c);
            c.m_destroyed = true;
        }

        // ---- Coroutines ----------------------------------------------------------------------

        internal static Coroutine startCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            Coroutine co = new Coroutine(owner, routine);
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                co.finished = true;
                return co;
            }
            s_coroutines.Add(co);
            co.step();
            return co;
        }

        internal static void stopCoroutine(MonoBehaviour owner, object routine)
        {
            foreach (Coroutine co in s_coroutines.Where(c => c.owner == owner && (c == routine || c.root == routine || c.methodName != null && c.methodName.Equals(routine))).ToList()) co.stop();
        }

        internal static void stopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_coroutines.Where(c => c.owner == owner).ToList()) co.stop();
        }

        private static void resumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine co in s_coroutines.ToList())
            {
                if (co.finished) continue;
                if (co.owner.m_destroyed || !co.owner.gameObject.activeInHierarchy) { co.stop(); continue; }
                if (co.ready(endOfFrame)) co.step();
            }
            s_coroutines.RemoveAll(c => c.finished);
        }
    }
}
