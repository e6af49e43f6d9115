using System;
using GameDataEditor;

[Serializable]
public class BeastiaryState {

    /// <summary>
    /// Id of the ghost
    /// </summary>
    public string id;

    /// <summary>
    /// Total amount of defeated ghosts in Normal Mode
    /// </summary>
    public int defeatedCount;

    /// <summary>
    /// The amount of times Olly killed Molli
    /// </summary>
    public int timesKilledMolli;

    /// <summary>
    /// Has this ghost been seen by the player yet
    /// </summary>
    public bool seen;

    public BeastiaryState() {
        id = string.Empty;
        defeatedCount = 0;
        timesKilledMolli = 0;
        seen = false;
    }

    /// <summary>
    /// Is this a boss ghost or a Unit/Elite character
    /// </summary>
    /// <returns>True if a boss character</returns>
    public bool isBoss() {
        // Boss status comes from this fixed id list, not from game data; adding a boss means
        // adding its id here.
        return id.Equals("ghostKing") || id.Equals("fireSpirit") || id.Equals("necroWitch") || id.Equals("phantomWorm") || id.Equals("jackOMage") || id.Equals("phantomKing");
    }

    public bool isKillable() {
        GDEBestiaryData bestiaryData = new GDEBestiaryData(id);
        // Ghosts with rarity IMPOSSIBLE can never be counted as defeated.
        return bestiaryData != null && !bestiaryData.rarity.Equals("IMPOSSIBLE");
    }
}
