using System;
using UnityEngine;

/// <summary>
/// Hector's quest: defeat a seen enemy a number of times. The counts are the enemy's bestiary
/// defeat count when the quest started and the count that completes it.
/// </summary>
[System.Serializable]
public class HectorNPCState
{
    public int interactions;
    public bool met;
    public bool questStarted;

    /// <summary>
    /// Bestiary key of the enemy to defeat, empty while no quest runs.
    /// </summary>
    public string questEnemy;
    public int questCountStarting;
    public int questCountEnding;
    public int questsCompleted;

    public HectorNPCState()
    {
        interactions = 0;
        met = false;
        questStarted = false;
        questEnemy = string.Empty;
    }
}
