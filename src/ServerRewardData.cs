/*
 * Serializable reward from the server: title and message text, soul and ectoplasm amounts, and
 * lists of charm and flashlight keys, all starting empty or zero.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ServerRewardData
{
    public string rewardTitle;
    public string rewardMessage;    
    public int soulRewardAmount;
    public int ectoplasmRewardAmount;
    public List<string> charmRewards;
    public List<string> flashlightRewards;

    public ServerRewardData()
    {
        rewardTitle = string.Empty;
        rewardMessage = string.Empty;
        soulRewardAmount = 0;
        ectoplasmRewardAmount = 0;
        charmRewards = new List<string>();
        flashlightRewards = new List<string>();
    }
}
