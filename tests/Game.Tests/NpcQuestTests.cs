using GameDataEditor;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class NpcQuestTests : RunTest
{
    private readonly ITestOutputHelper m_out;
    public NpcQuestTests(ITestOutputHelper o) { m_out = o; }

    /// <summary>A run that has just entered the treasure room, where the helpers wait.</summary>
    private void enterTreasureRoom()
    {
        startGame(GDEItemKeys.Room_HauntedRoom, GDEItemKeys.Room_TreasureRoom);
        startRun();
        leaveThroughTheDoor();
        runUntil(() => states.currentState == StateDefinition.GAME_UPDATE, 15f);
    }

    /// <summary>The helper stands in the room as the treasure room places it, and the player walks up, talks it through, and swipes on.</summary>
    private T talkTo<T>(string p_name) where T : NPCEntity
    {
        T npc = game.currentRoom.spawnUsingPrefabName<T>(p_name);
        npc.position = new Vector2(-1.5f, game.currentRoom.getFloorYPos(2));
        npc.setupDialogue();
        touch(npc, player);
        Assert.Equal(StateDefinition.TALK_TO_NPC, states.currentState);
        for (int i = 0; i < 100 && !npc.dialogueFinished; i++)
        {
            run(0.5f);
            if (DialogueMenu.instance.m_nextDialogue.gameObject.activeSelf) DialogueMenu.instance.m_nextDialogue.onClick.Invoke();
        }
        Assert.True(npc.dialogueFinished);
        swipe(KeyCode.RightArrow);
        Assert.Equal(StateDefinition.GAME_UPDATE, states.currentState);
        return npc;
    }

    [Fact]
    public void HectorAsksForASeenGhostsDefeatsAndPaysWhenTheyAreDone()
    {
        try {
        enterTreasureRoom();
        HectorNPCState hector = save.npcData.hectorState;
        Assert.Equal(GDEItemKeys.Dialogue_npc_hector_greeting_1, talkTo<Hector>("Hector").dialogueKey);
        Assert.True(hector.met);

        talkTo<Hector>("Hector");
        Assert.True(hector.questStarted);
        BeastiaryState enemy = save.beastiaryData.getBeastiaryState(hector.questEnemy);
        Assert.True(enemy.seen && !enemy.isBoss());
        Assert.Equal(enemy.defeatedCount + BeastiaryData.GetHectorQuestDefeatAmount(new GDEBestiaryData(enemy.id)), hector.questCountEnding);

        Assert.Equal(GDEItemKeys.Dialogue_npc_hector_quest_ongoing, talkTo<Hector>("Hector").dialogueKey);
        enemy.defeatedCount = hector.questCountEnding;
        // With the sugar bomb charm owned, the pay is 1000 souls and 100 ectoplasm.
        save.charmData.getCharmState(GDEItemKeys.Charm_sugarBombCharm).purchased = true;
        int souls = gameState.totalSoulsCollected;
        Assert.Equal(GDEItemKeys.Dialogue_npc_hector_quest_complete, talkTo<Hector>("Hector").dialogueKey);
        Assert.Equal(souls + 1000, gameState.totalSoulsCollected);
        Assert.Equal(100, gameState.totalEctoplasmCollected);
        Assert.False(hector.questStarted);
        Assert.Equal(4, hector.interactions);
        } finally { m_out.WriteLine(log); }
        assertNoExceptions();
    }

    [Fact]
    public void PaigeOllyAndBunberKeepTheirQuestsAndStoriesInTurn()
    {
        enterTreasureRoom();
        // Paige asks for a charm on the flashlight taken along, and pays 200 souls and 10 ectoplasm for it
        // once the candy burst charm is owned.
        PaigeNPCState paige = save.npcData.paigeState;
        for (int i = 0; i < 10 && !paige.questStarted; i++) talkTo<Paige>("Paige");
        Assert.False(save.getFlashlightState(gameState.equipedFlashlight).charms.Contains(paige.questCharm));
        Assert.Equal(GDEItemKeys.Dialogue_npc_paige_quest_ongoing, talkTo<Paige>("Paige").dialogueKey);
        save.getFlashlightState(gameState.equipedFlashlight).charms.Add(paige.questCharm);
        save.charmData.getCharmState(GDEItemKeys.Charm_candyBurstCharm).purchased = true;
        Assert.Equal(GDEItemKeys.Dialogue_npc_paige_quest_complete_2, talkTo<Paige>("Paige").dialogueKey);
        Assert.Equal(200, gameState.totalSoulsCollected);
        Assert.Equal(1, paige.questsCompleted);

        // Olly's four slices of lore end with his flashlight.
        for (int i = 0; i < 40 && !save.getFlashlightState(GDEItemKeys.Flashlight_OllysFlashlight).purchased; i++) talkTo<Olly>("Olly");
        Assert.True(save.getFlashlightState(GDEItemKeys.Flashlight_OllysFlashlight).purchased);
        Assert.Equal(0, save.npcData.ollyState.loreIndex);

        // Bunber tells the lore of the boss just left, the two tellings in turn.
        Assert.Equal(GDEItemKeys.Dialogue_npc_bunber_ghost_king_a, talkTo<Bunber>("Bunber").dialogueKey);
        Assert.Equal(GDEItemKeys.Dialogue_npc_bunber_ghost_king_b, talkTo<Bunber>("Bunber").dialogueKey);
        Assert.Equal(GDEItemKeys.Dialogue_npc_bunber_ghost_king_a, talkTo<Bunber>("Bunber").dialogueKey);
        assertNoExceptions();
    }
}
