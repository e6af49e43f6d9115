using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The daily login bonus: three rewards (low, medium and high tier) claimed one a day in order.
/// LoginBonusController draws a new set when the cycle is back at the first slot.
/// </summary>
[System.Serializable]
public class LoginBonusData
{
    public List<LoginBonusRewardState> loginRewards;

    /// <summary>
    /// Slot of the next reward to claim, 0 to 2.
    /// </summary>
    public int rewardBonusIndex;

    /// <summary>
    /// DateTime ticks of the midnight starting the day of the last claim; 0 before any claim.
    /// </summary>
    public long lastRewardClaimTime;

    public LoginBonusData()
    {
        loginRewards = new List<LoginBonusRewardState>();
        rewardBonusIndex = 0;
        lastRewardClaimTime = 0;
    }
}
