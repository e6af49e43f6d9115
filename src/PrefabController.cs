/*
 * Looks up prefabs by name in the prefabs dictionary and returns null for unknown names; the
 * dictionary must be filled before lookups.
 */
using System.Collections.Generic;
using UnityEngine;

public class PrefabController : Controller
{
    public Dictionary<string, GameObject> prefabs;

    public override void onApplicationStart()
    {
    }

    public GameObject getPrefab(string p_prefab)
    {
        if (prefabs.ContainsKey(p_prefab))
        {
            return prefabs[p_prefab];
        }
        return null;
    }
}
