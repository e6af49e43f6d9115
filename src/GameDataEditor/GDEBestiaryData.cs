using UnityEngine;

namespace GameDataEditor
{
/// <summary>
/// One enemy of the Bestiary schema: its display name, rarity (COMMON, RARE, EPIC, or IMPOSSIBLE for
/// enemies that can never be counted as defeated), the prefab its pool and spawns use, and the damage its
/// damager deals.
/// </summary>
public class GDEBestiaryData : IGDEData
{
    public GDEBestiaryData(string key) : base(key) { }

    public string name { get { return getString("name"); } }
    public string rarity { get { return getString("rarity"); } }
    public GameObject prefab { get { return getGameObject("prefab"); } }
    public string damageType { get { return getString("damageType"); } }
    public int damageAmount { get { return getInt("damageAmount"); } }
}
}
