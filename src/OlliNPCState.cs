using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Olly tells tips and slices of his lore, each kind in order and starting over after the last.
/// </summary>
[System.Serializable]
public class OlliNPCState
{
    /// <summary>
    /// Lore slices npc_olli_lore_1_a to npc_olli_lore_1_d.
    /// </summary>
    public const int LORE_COUNT = 4;

    /// <summary>
    /// Tips npc_olli_tip_1 to npc_olli_tip_5.
    /// </summary>
    public const int TIP_COUNT = 5;

    public int interactions;
    public bool met;
    public int loreIndex;
    public int tipIndex;

    /// <summary>
    /// Dialogue keys already heard; the talk bubble shows "new" for any other.
    /// </summary>
    public List<string> oldInteractions;

    public OlliNPCState()
    {
        interactions = 0;
        met = false;
        loreIndex = 0;
        tipIndex = 0;
        oldInteractions = new List<string>();
    }
}
