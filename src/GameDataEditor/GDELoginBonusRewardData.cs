namespace GameDataEditor
{
/// <summary>
/// One login-bonus reward: its tier (LOW, MEDIUM or HIGH) and its souls or ectoplasm; a reward with
/// neither is a random charm.
/// </summary>
public class GDELoginBonusRewardData : IGDEData
{
    public GDELoginBonusRewardData(string key) : base(key) { }

    public string tier { get { return getString("tier"); } }
    public int soulReward { get { return getInt("soulReward"); } }
    public int ectoplasmReward { get { return getInt("ectoplasmReward"); } }
}
}
