/*
 * Serializable pause-screen state; currentPage starts at zero.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PauseScreenData
{
    public int currentPage;

    public PauseScreenData()
    {
        currentPage = 0;
    }
}
