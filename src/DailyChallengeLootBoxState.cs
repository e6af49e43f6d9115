using System;

using GameDataEditor;

[Serializable]
public class DailyChallengeLootBoxState {

    /// <summary>
    /// States whether you have fully completed all the daily challenges and have claimed this lootbox reward
    /// </summary>
    public bool claimed;

    public DailyChallengeLootBoxState() {
        claimed = false;
    }
}
