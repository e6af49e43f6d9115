/*
 * Decides whether the daily login reward should be shown by comparing today's midnight with the
 * stored last claim time, and on a fresh cycle rebuilds the reward list. That list always holds
 * three entries drawn at random from the LOW, MEDIUM and HIGH tiers of the game data, in that
 * order.
 */
using GameDataEditor;
using System;
using System.Collections.Generic;
using System.Linq;

public class LoginBonusController : CnCController 
{
    protected bool m_showLoginRewards;

    public bool showLoginRewards { get { return m_showLoginRewards; } }

    public void checkForLoginRewards()
	{
        m_showLoginRewards = false;
        LoginBonusData t_loginData = m_dataController.playerData.loginBonusData;
        DateTime t_time = DateTime.Today;
        // The stored value is in ticks; a zero value gives year 1, so a player who never claimed
        // sees a huge gap and gets the rewards.
        DateTime t_lastLogin = new DateTime(t_loginData.lastRewardClaimTime);
        TimeSpan t_difference = t_time - t_lastLogin;
        UnityEngine.Debug.Log(t_difference.TotalHours);

        // DateTime.Today is midnight, so the gap is measured from midnight: a claim at 15:00
        // yesterday gives 9 hours and no reward, while one at 00:00 yesterday gives exactly 24.
        if(t_difference.TotalHours >= 24)
        {
            m_showLoginRewards = true;
            // Rewards are redrawn only when the index is 0; otherwise the stored list is kept.
            if(t_loginData.rewardBonusIndex == 0)
            {
                reloadLoginRewards();
            }
        }
    }

    public void reloadLoginRewards()
    {
        LoginBonusData t_data = m_dataController.playerData.loginBonusData;
        List<GDELoginBonusRewardData> t_cache = GDEDataManager.GetAllItems<GDELoginBonusRewardData>();
        List<GDELoginBonusRewardData> t_lowTierCache = t_cache.FindAll(x => x.tier.Equals("LOW"));
        List<GDELoginBonusRewardData> t_mediumTierCache = t_cache.FindAll(x => x.tier.Equals("MEDIUM"));
        List<GDELoginBonusRewardData> t_highTierCache = t_cache.FindAll(x => x.tier.Equals("HIGH"));
            t_data.loginRewards = new List<LoginBonusRewardState>();
        LoginBonusRewardState t_state = new LoginBonusRewardState();
        // Random.Range with ints excludes the upper bound, so any entry of the tier can be picked;
        // each tier needs at least one entry.
        t_state.id = t_lowTierCache[UnityEngine.Random.Range(0, t_lowTierCache.Count)].Key;
        t_data.loginRewards.Add(t_state);
        t_state = new LoginBonusRewardState();
        t_state.id = t_mediumTierCache[UnityEngine.Random.Range(0, t_mediumTierCache.Count)].Key;
        t_data.loginRewards.Add(t_state);
        t_state = new LoginBonusRewardState();
        t_state.id = t_highTierCache[UnityEngine.Random.Range(0, t_highTierCache.Count)].Key;
        t_data.loginRewards.Add(t_state);
    }
}
