using System;
using UnityEngine;

/// <summary>
/// Paige's quest: come back with a given charm on the equipped flashlight.
/// </summary>
[System.Serializable]
public class PaigeNPCState
{
    public int interactions;
    public bool met;
    public bool questStarted;

    /// <summary>
    /// Charm key the quest asks for, empty until the first quest.
    /// </summary>
    public string questCharm;
    public int questsCompleted;

    public PaigeNPCState()
    {
        interactions = 0;
        met = false;
        questStarted = false;
        questCharm = string.Empty;
        questsCompleted = 0;
    }
}
