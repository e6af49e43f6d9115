using UnityEngine;
using Xunit;

public class NpcDataTests
{
    [Fact]
    public void TheHelpersMemoriesSurviveASave()
    {
        NPCData data = new NPCData();
        data.bunberState.oldInteractions.Add("npc_bunber_ghost_king_a");
        data.bunberState.ghostKingLoreIndex = 1;
        data.hectorState.questStarted = true;
        data.hectorState.questEnemy = "ghost";
        data.hectorState.questCountEnding = 12;
        data.ollyState.tipIndex = OlliNPCState.TIP_COUNT - 1;
        data.paigeState.questCharm = "toxicCharm";
        data.paigeState.questsCompleted = 2;

        NPCData loaded = JsonUtility.FromJson<NPCData>(JsonUtility.ToJson(data));

        Assert.Contains("npc_bunber_ghost_king_a", loaded.bunberState.oldInteractions);
        Assert.Equal(1, loaded.bunberState.ghostKingLoreIndex);
        Assert.True(loaded.hectorState.questStarted);
        Assert.Equal("ghost", loaded.hectorState.questEnemy);
        Assert.Equal(12, loaded.hectorState.questCountEnding);
        Assert.Equal(OlliNPCState.TIP_COUNT - 1, loaded.ollyState.tipIndex);
        Assert.Equal("toxicCharm", loaded.paigeState.questCharm);
        Assert.Equal(2, loaded.paigeState.questsCompleted);
    }
}
