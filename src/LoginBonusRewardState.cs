using System;
using UnityEngine;

/// <summary>
/// One slot of the login bonus.
/// </summary>
[System.Serializable]
public class LoginBonusRewardState
{
    /// <summary>
    /// Key of the LoginBonusReward row.
    /// </summary>
    public string id;
    public bool claimed;

    public LoginBonusRewardState()
    {
        id = string.Empty;
        claimed = false;
    }
}
