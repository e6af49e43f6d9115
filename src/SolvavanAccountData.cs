/*
 * Serializable account details for the player's online account, including a PlayFab id, login
 * fields and per-platform device ids.
 */
using System;
using UnityEngine;

[System.Serializable]
public class SolvavanAccountData
{
    public bool promptedForSolvavanAccount;
    public bool offlineProgress;
    public bool developer;
    public string playFabId;
    public string username;
    public string email;
    public string password;
    public string androidDeviceId;
    public string iosDeviceId;

    public SolvavanAccountData()
    {

    }

    /// <summary>
    /// True when either the Android or the iOS device id is non-empty.
    /// </summary>
    public bool deviceIdRegistered
    {
        get
        {
            return !string.IsNullOrEmpty(androidDeviceId) || !string.IsNullOrEmpty(iosDeviceId);
        }
    }
}
