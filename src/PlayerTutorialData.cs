/*
 * Serializable tutorial progress flags; both start false.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PlayerTutorialData
{
    public bool tutorialGameplayFinished;
    public bool tutorialCharmFinished;

    public PlayerTutorialData()
    {
        tutorialGameplayFinished = false;
    }
}
