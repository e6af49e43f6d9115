/*
 * Serializable flashlight-screen position: the current page and game mode, both starting at zero.
 */
using System;
using UnityEngine;

[System.Serializable]
public class FlashlightScreenData
{
    public int currentPage;
    public int currentGameMode;

    public FlashlightScreenData()
    {
        currentPage = 0;
        currentGameMode = 0;
    }
}
