// Stand-in for QuickPool: the scene's pools of prefab instances, spawned and despawned (deactivated and reused) by name.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuickPool
{
    /// <summary>The scene's pool manager: holds the pools the scene registers, found by their prefab's name.</summary>
    public class PoolsManager : MonoBehaviour
    {
        public static PoolsManager Instance { get; private set; }

        /// <summary>The pools the scene registers, one a prefab.</summary>
        public List<Pool> pools = new List<Pool>();

        /// <summary>The pool of the prefab of that name; with none, logs an error and gives null.</summary>
        public Pool this[string name]
        {
            get
            {
                foreach (Pool pool in pools)
                {
                    if (pool != null && pool.name == name) return pool;
                }
                Debug.LogErrorFormat("QuickPool: no pool named {0}.", name);
                return null;
            }
        }

        /// <summary>Returns every spawned object of every pool of the scene's manager.</summary>
        public static void DespawnAll()
        {
            if (Instance == null) return;
            foreach (Pool pool in Instance.pools)
            {
                if (pool != null) pool.despawnAll();
            }
        }

        private void Awake()
        {
            Instance = this;
        }

        private void OnDestroy()
        {
            if (ReferenceEquals(Instance, this)) Instance = null;
        }
    }

    /// <summary>A pool of one prefab's instances: Spawn reuses a despawned one (or makes one), Despawn deactivates it.</summary>
    [Serializable]
    public class Pool
    {
        public GameObject prefab;

        private readonly List<GameObject> m_spawned = new List<GameObject>();
        private readonly Stack<GameObject> m_despawned = new Stack<GameObject>();

        /// <summary>The pool's name: its prefab's name, which every spawned instance also takes.</summary>
        public string name { get { return prefab != null ? prefab.name : ""; } }

        public GameObject Spawn(Vector3 position, Quaternion rotation)
        {
            m_spawned.RemoveAll(o => o == null);
            GameObject obj = null;
            while (obj == null && m_despawned.Count > 0) obj = m_despawned.Pop();
            if (obj == null)
            {
                obj = UnityEngine.Object.Instantiate(prefab, position, rotation);
            }
            else
            {
                obj.transform.position = position;
                obj.transform.rotation = rotation;
            }
            obj.name = name;
            m_spawned.Add(obj);
            obj.SetActive(true);
            return obj;
        }

        /// <summary>Deactivates the object and keeps it for the next Spawn.</summary>
        public void Despawn(GameObject obj)
        {
            if (obj == null || m_despawned.Contains(obj)) return;
            m_spawned.Remove(obj);
            obj.SetActive(false);
            m_despawned.Push(obj);
        }

        internal void despawnAll()
        {
            foreach (GameObject obj in m_spawned.ToArray()) Despawn(obj);
            m_spawned.Clear();
        }
    }
}
