using System;
using UnityEngine;

/// <summary>
/// What each treasure room helper remembers between runs.
/// </summary>
[System.Serializable]
public class NPCData
{
    public BunberNPCState bunberState;
    public HectorNPCState hectorState;
    public OlliNPCState ollyState;
    public PaigeNPCState paigeState;

    public NPCData()
    {
        bunberState = new BunberNPCState();
        hectorState = new HectorNPCState();
        ollyState = new OlliNPCState();
        paigeState = new PaigeNPCState();
    }
}
