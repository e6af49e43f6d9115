/*
 * Serializable charm-menu position: the current page and charm index, both starting at zero.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CharmMenuData
{
    public int currentPage;
    public int currentCharmIndex;

    public CharmMenuData()
    {
        currentPage = 0;
        currentCharmIndex = 0;
    }
}
