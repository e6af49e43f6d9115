/*
 * Serializable save state for daily challenges: the loot box claim flag, the active challenge
 * states, the ids of completed challenges and a tick count for the last challenge load.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class DailyChallengeData {

    public DailyChallengeLootBoxState lootBox;

    public List<DailyChallengeState> currentChallenges;

    public List<string> completedChallenges;

    public long lastLoadedDailyChallenge;

    /// <summary>
    /// Constructor
    /// </summary>
    public DailyChallengeData() {
        lootBox = new DailyChallengeLootBoxState();
        currentChallenges = new List<DailyChallengeState>();
        completedChallenges = new List<string>();
        // DateTime.MinValue has a tick count of zero, so any real timestamp compares as later than
        // this starting value.
        lastLoadedDailyChallenge = DateTime.MinValue.Ticks;
    }
}
