/*
 * Gives typed, read-only access to one charm-upgrade record. The constructor hands the record's
 * key to IGDEData, and every property fetches one named field through the base getter for its
 * type. Nothing is cached, so each read goes back to the game data. The string in each getter must
 * match the schema's field name exactly, and the getter's type must match the field's type, so a
 * renamed or retyped field needs its line here changed too.
 */
namespace GameDataEditor
{
/// <summary>
/// One level of a charm (key "{charm}_Level_{n}"): the stats it adds to a run. Multipliers of the run
/// multiply (1 leaves a stat alone), the damage multipliers add to the damage taken, and the flags switch
/// effects on.
/// </summary>
public class GDECharmUpgradesData : IGDEData
{
    /// <summary>
    /// The key alone picks the record whose fields every property below reads.
    /// </summary>
    public GDECharmUpgradesData(string key) : base(key) { }

    public string charmId { get { return getString("charmId"); } }
    public int heartsModifier { get { return getInt("heartsModifier"); } }
    public int soulHeartModifier { get { return getInt("soulHeartModifier"); } }
    public int healAfterRoomAmount { get { return getInt("healAfterRoomAmount"); } }
    public bool healAfterRoom { get { return getBool("healAfterRoom"); } }
    public bool reviveOnDeath { get { return getBool("reviveOnDeath"); } }
    /// <summary>
    /// Under the class's multiply rule, 1.5 turns an invincibility time of 2 seconds into 3; the
    /// value read here is the factor itself, not a percentage.
    /// </summary>
    public float invincibilityTimeMultiplier { get { return getFloat("invincibilityTimeMultiplier"); } }
    public float chainDrainMultiplier { get { return getFloat("chainDrainMultiplier"); } }
    public float heartDrainMultiplier { get { return getFloat("heartDrainMultiplier"); } }
    public float fireDamageMultiplier { get { return getFloat("fireDamageMultiplier"); } }
    public float poisonDamageMultiplier { get { return getFloat("poisonDamageMultiplier"); } }
    public float physicalDamageMultiplier { get { return getFloat("physicalDamageMultiplier"); } }
    public float projectileDamageMultiplier { get { return getFloat("projectileDamageMultiplier"); } }
    public bool fireProof { get { return getBool("fireProof"); } }
    public bool poisonProof { get { return getBool("poisonProof"); } }
    public bool poisonBody { get { return getBool("poisonBody"); } }
    /// <summary>
    /// The percent fields are returned exactly as stored, with no conversion to a fraction here.
    /// </summary>
    public float candiesPercent { get { return getFloat("candiesPercent"); } }
    public float cursesPercent { get { return getFloat("cursesPercent"); } }
    public bool candiesEnabled { get { return getBool("candiesEnabled"); } }
    public bool cursesEnabled { get { return getBool("cursesEnabled"); } }
    public int soulRemovalAfterRoom { get { return getInt("soulRemovalAfterRoom"); } }
    public int soulGainFromEating { get { return getInt("soulGainFromEating"); } }
    public int dropEmberStepCount { get { return getInt("dropEmberStepCount"); } }
    public bool bubbleGumShield { get { return getBool("bubbleGumShield"); } }
    /// <summary>
    /// Read separately from the bubbleGumShield flag, so this getter returns the stored number
    /// whether or not that flag is set.
    /// </summary>
    public int bubbleGumShieldHealth { get { return getInt("bubbleGumShieldHealth"); } }
    public float heartCollectedMultiplier { get { return getFloat("heartCollectedMultiplier"); } }
    public float noDamagePercentChance { get { return getFloat("noDamagePercentChance"); } }
    public bool flashlightDestroysProjectiles { get { return getBool("flashlightDestroysProjectiles"); } }
    /// <summary>
    /// For example, 1.2 turns a base speed of 5 into 6, while 1 leaves it at 5.
    /// </summary>
    public float speedMultiplier { get { return getFloat("speedMultiplier"); } }
    public float bossHealthMultiplier { get { return getFloat("bossHealthMultiplier"); } }
    public float heartDropMultiplier { get { return getFloat("heartDropMultiplier"); } }
    public float soulHeartDropMultiplier { get { return getFloat("soulHeartDropMultiplier"); } }
    public float soulDropMultiplier { get { return getFloat("soulDropMultiplier"); } }
    public float ectoplasmDropMultiplier { get { return getFloat("ectoplasmDropMultiplier"); } }
    public bool slippery { get { return getBool("slippery"); } }
    public bool gooberSpawn { get { return getBool("gooberSpawn"); } }
    public bool boobatSpawn { get { return getBool("boobatSpawn"); } }
    public bool ollySpawn { get { return getBool("ollySpawn"); } }
    public bool sugarBombGauge { get { return getBool("sugarBombGauge"); } }
    public bool candyBurstGauge { get { return getBool("candyBurstGauge"); } }
    public bool ectoMeter { get { return getBool("ectoMeter"); } }
    public bool soulMeter { get { return getBool("soulMeter"); } }
    /// <summary>
    /// The count and number fields are ints read straight from the record, and no multiplier is
    /// applied to them here.
    /// </summary>
    public int enemyDestroyCount { get { return getInt("enemyDestroyCount"); } }
    public int soulNumber { get { return getInt("soulNumber"); } }
    public int ectoplasmNumber { get { return getInt("ectoplasmNumber"); } }
    public float xpPercentBonus { get { return getFloat("xpPercentBonus"); } }
}
}
