using System;
using System.Collections.Generic;
using GameDataEditor;

[Serializable]
public class BeastiaryData {

    public List<BeastiaryState> beastiaryStates;

    public BeastiaryData() {
        beastiaryStates = new List<BeastiaryState>();
    }

    /// <summary>
    /// Initialize the state of all beastiary entries
    /// </summary>
    public void initialize() {
        // Adds only the entries missing from saved data, so it can run after loading without
        // losing counts or seen flags.
        List<GDEBestiaryData> gdeBeastiary = GDEDataManager.GetAllItems<GDEBestiaryData>();
        for (int i = 0; i < gdeBeastiary.Count; i++) {
            BeastiaryState state = getBeastiaryState(gdeBeastiary[i].Key);
            if (state == null) {
                state = new BeastiaryState();
                state.id = gdeBeastiary[i].Key;
                beastiaryStates.Add(state);

                // These three ids start as seen only on first creation; loaded states keep their
                // saved value.
                if (state.id.Equals("ghost") || state.id.Equals("greenSlime") || state.id.Equals("skeleton")) {
                    state.seen = true;
                }
            }
        }
    }

    /// <summary>
    /// Finds a specific beastiary state by ID
    /// </summary>
    /// <param name="p_id">State id</param>
    /// <returns>Beastiary state with the gien ID</returns>
    public BeastiaryState getBeastiaryState(string p_id) {
        // Returns null when no entry has the id; callers must check.
        return beastiaryStates.Find(x => x.id == p_id);
    }

    /// <summary>
    /// Gets the required KC count to defeat a certain ghost for each reward tier
    /// </summary>
    /// <param name="id">Ghost ID</param>
    /// <returns>Required amount of defeats for each reward tier</returns>
    public static int[] GetDailyChallengeDefeatAmounts(string id) {
        // Rarity other than the three listed gives {0, 0, 0}, a challenge that needs no defeats.
        GDEBestiaryData data = new GDEBestiaryData(id);
        int[] amounts = new int[3];
        if (data.rarity.Equals("COMMON")) {
            amounts = new int[] { 10, 20, 30 };
        } else if (data.rarity.Equals("RARE")) {
            amounts = new int[] { 5, 10, 15 };
        } else if (data.rarity.Equals("EPIC")) {
            amounts = new int[] { 1, 3, 5 };
        }
        return amounts;
    }

    /// <summary>
    /// Rarity other than the three listed gives 0.
    /// </summary>
    public static int GetHectorQuestDefeatAmount(GDEBestiaryData p_bestiaryData) {
        int requiredAmount = 0;
        if (p_bestiaryData.rarity.Equals("COMMON")) {
            requiredAmount = 200;
        } else if (p_bestiaryData.rarity.Equals("RARE")) {
            requiredAmount = 100;
        } else if (p_bestiaryData.rarity.Equals("EPIC")) {
            requiredAmount = 15;
        }
        return requiredAmount;
    }
}
