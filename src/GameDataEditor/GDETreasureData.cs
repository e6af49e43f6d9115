/*
 * Gives typed, read-only access to one treasure record, in the same way as the other GDE classes.
 * The key passed to IGDEData selects the record, and each property re-reads one named field
 * through the getter for its type on every access. The field-name strings must match the schema
 * exactly. Several, such as speedMultiplier, reuse the names of charm-upgrade fields, though each
 * class reads only the record of its own key.
 */
namespace GameDataEditor
{
/// <summary>
/// One treasure of the Treasure schema: its display text and icon path, its type (CANDY or CURSE),
/// whether runs offer it (active), and what eating it does. Multipliers of the run multiply (1 leaves a stat
/// alone), the damage multipliers add to the damage taken, and the flags switch effects on.
/// </summary>
public class GDETreasureData : IGDEData
{
    public GDETreasureData(string key) : base(key) { }

    public string name { get { return getString("name"); } }
    public string description { get { return getString("description"); } }
    public string icon { get { return getString("icon"); } }
    public string treasureType { get { return getString("treasureType"); } }
    public bool active { get { return getBool("active"); } }
    public int heartsModifier { get { return getInt("heartsModifier"); } }
    public int soulHeartModifier { get { return getInt("soulHeartModifier"); } }
    /// <summary>
    /// healAll and removeAllHearts are read as two separate flags; this class returns both as
    /// stored and does nothing to keep them apart.
    /// </summary>
    public bool healAll { get { return getBool("healAll"); } }
    public bool removeAllHearts { get { return getBool("removeAllHearts"); } }
    public bool reviveOnDeath { get { return getBool("reviveOnDeath"); } }
    public float invincibilityTimeMultiplier { get { return getFloat("invincibilityTimeMultiplier"); } }
    /// <summary>
    /// Under the class's multiply rule, 2 doubles what each soul is worth, so a soul worth 3
    /// becomes 6.
    /// </summary>
    public float soulValueMultiplier { get { return getFloat("soulValueMultiplier"); } }
    public bool fullHeartsAfterRoomClear { get { return getBool("fullHeartsAfterRoomClear"); } }
    public float speedMultiplier { get { return getFloat("speedMultiplier"); } }
    public float chainDrainMultiplier { get { return getFloat("chainDrainMultiplier"); } }
    /// <summary>
    /// Fill and drain are separate factors, and 1 for either leaves that rate unchanged.
    /// </summary>
    public float heartFillMultiplier { get { return getFloat("heartFillMultiplier"); } }
    public float heartDrainMultiplier { get { return getFloat("heartDrainMultiplier"); } }
    public float fireDamageMultiplier { get { return getFloat("fireDamageMultiplier"); } }
    public float poisonDamageMultiplier { get { return getFloat("poisonDamageMultiplier"); } }
    public float physicalDamageMultiplier { get { return getFloat("physicalDamageMultiplier"); } }
    public float projectileDamageMultiplier { get { return getFloat("projectileDamageMultiplier"); } }
    public bool poisonBody { get { return getBool("poisonBody"); } }
    public bool floorHazardImmunity { get { return getBool("floorHazardImmunity"); } }
    public bool bubbleGumShield { get { return getBool("bubbleGumShield"); } }
    /// <summary>
    /// Returned as stored, even when bubbleGumShield is false.
    /// </summary>
    public int bubbleGumShieldHealth { get { return getInt("bubbleGumShieldHealth"); } }
    public float heartDropMultiplier { get { return getFloat("heartDropMultiplier"); } }
    public float soulHeartDropMultiplier { get { return getFloat("soulHeartDropMultiplier"); } }
    public float soulDropMultiplier { get { return getFloat("soulDropMultiplier"); } }
    public bool summonReaper { get { return getBool("summonReaper"); } }
    public bool summonFirefly { get { return getBool("summonFirefly"); } }
    public bool slippery { get { return getBool("slippery"); } }
}
}
