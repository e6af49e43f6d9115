using UnityEngine;

namespace GameDataEditor
{
/// <summary>
/// One flashlight of the Flashlight schema: its display name, the sprite path its icons are named from,
/// the prefab the player holds, its price in souls, its type (BLADE, LANTERN, ...) and rarity, and whether
/// menus list it (active).
/// </summary>
public class GDEFlashlightData : IGDEData
{
    public GDEFlashlightData(string key) : base(key) { }

    public string name { get { return getString("name"); } }
    public string spritePath { get { return getString("spritePath"); } }
    public GameObject prefab { get { return getGameObject("prefab"); } }
    public int cost { get { return getInt("cost"); } }
    public string flashlightType { get { return getString("flashlightType"); } }
    public string rarity { get { return getString("rarity"); } }
    public bool active { get { return getBool("active"); } }
}
}
