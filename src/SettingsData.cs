/*
 * Serializable player settings: music and sound start on, and the timer display starts off.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SettingsData
{
    public bool musicEnabled;
    public bool soundEnabled;
    public bool displayTimer;

    public SettingsData()
    {
        musicEnabled = true;
        soundEnabled = true;
        displayTimer = false;
    }
}
