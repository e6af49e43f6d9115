using System;
using UnityEngine;
using Xunit;

public class LoginBonusTests
{
    [Fact]
    public void TheRewardsAndTheirClaimsSurviveASave()
    {
        LoginBonusData data = new LoginBonusData();
        string[] ids = { "lowReward", "mediumReward", "highReward" };
        foreach (string id in ids)
        {
            data.loginRewards.Add(new LoginBonusRewardState { id = id });
        }
        data.loginRewards[0].claimed = true;
        data.rewardBonusIndex = 1;
        data.lastRewardClaimTime = DateTime.Today.Ticks;

        LoginBonusData loaded = JsonUtility.FromJson<LoginBonusData>(JsonUtility.ToJson(data));

        Assert.Equal(ids, loaded.loginRewards.ConvertAll(x => x.id).ToArray());
        Assert.Equal(new[] { true, false, false }, loaded.loginRewards.ConvertAll(x => x.claimed).ToArray());
        Assert.Equal(1, loaded.rewardBonusIndex);
        Assert.Equal(DateTime.Today.Ticks, loaded.lastRewardClaimTime);
    }
}
