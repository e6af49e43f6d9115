namespace GameDataEditor
{
/// <summary>
/// One level of a flashlight (key "{flashlight}_Level_{n}"): its charm slots and descriptions.
/// </summary>
public class GDEFlashlightUpgradesData : IGDEData
{
    public GDEFlashlightUpgradesData(string key) : base(key) { }

    public int charmSlots { get { return getInt("charmSlots"); } }
    public string description { get { return getString("description"); } }
    public string upgradeDescription { get { return getString("upgradeDescription"); } }
}
}
