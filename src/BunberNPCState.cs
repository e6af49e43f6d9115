using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Bunber tells the lore of the boss of the room just left. Each boss has two dialogues, a and b,
/// and its lore index (0 or 1) picks the one told next.
/// </summary>
[System.Serializable]
public class BunberNPCState
{
    public int interactions;

    /// <summary>
    /// Dialogue keys already heard; the talk bubble shows "new" for any other.
    /// </summary>
    public List<string> oldInteractions;

    public int ghostKingLoreIndex;
    public int fireSpiritLoreIndex;
    public int necroWitchLoreIndex;
    public int phantomWormLoreIndex;
    public int jackLoreIndex;

    public BunberNPCState()
    {
        interactions = 0;
        oldInteractions = new List<string>();
    }
}
