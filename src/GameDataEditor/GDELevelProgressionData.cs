namespace GameDataEditor
{
/// <summary>
/// The rewards of one player level (key "Level{n}"). Charm and flashlight rewards are keys, "none" for
/// no reward.
/// </summary>
public class GDELevelProgressionData : IGDEData
{
    public GDELevelProgressionData(string key) : base(key) { }

    public int soulReward { get { return getInt("soulReward"); } }
    public int ectoplasmReward { get { return getInt("ectoplasmReward"); } }
    public int cpReward { get { return getInt("cpReward"); } }
    public string charmReward { get { return getString("charmReward"); } }
    public int heartSpiritReward { get { return getInt("heartSpiritReward"); } }
    public string flashlightReward { get { return getString("flashlightReward"); } }
    public bool mysteryReward { get { return getBool("mysteryReward"); } }
}
}
