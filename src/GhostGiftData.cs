/*
 * Serializable flags for whether the ghost gift key and high-odds gift were obtained.
 */
using UnityEngine;

[System.Serializable]
public class GhostGiftData
{
    public bool keyObtained;
    public bool highOddsGiftObtained;

    public GhostGiftData()
    {

    }
}
