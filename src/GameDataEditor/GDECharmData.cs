namespace GameDataEditor
{
/// <summary>
/// One charm of the Charm schema: its display text and icon path, rarity (COMMON, RARE or EPIC), how it is
/// unlocked, its price in souls, the charm points it takes on a flashlight, and whether menus list it (active)
/// and whether it starts hidden.
/// </summary>
public class GDECharmData : IGDEData
{
    public GDECharmData(string key) : base(key) { }

    public string name { get { return getString("name"); } }
    public string description { get { return getString("description"); } }
    public string icon { get { return getString("icon"); } }
    public string rarity { get { return getString("rarity"); } }
    public string unlockCondition { get { return getString("unlockCondition"); } }
    public int price { get { return getInt("price"); } }
    public int cp { get { return getInt("cp"); } }
    public bool active { get { return getBool("active"); } }
    public bool hidden { get { return getBool("hidden"); } }
}
}
