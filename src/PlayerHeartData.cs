/*
 * Serializable heart counts: a new player starts with 3 hearts and no soul hearts or heart
 * spirits.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PlayerHeartData
{
    public const int HEART_PIECE_CONTAINER_LIMIT = 3;

    public int hearts;
    public int soulHearts;
    public int heartSpirits;
    public int heartSpiritsToBeAdded;

    public PlayerHeartData()
    {
        hearts = 3;
        soulHearts = 0;
        heartSpirits = 0;
        heartSpiritsToBeAdded = 0;
    }
}
