using GameDataEditor;
using UnityEngine;
using Xunit;
using static GameDataEditor.GDEItemKeys;
using static StateDefinition;

public class NpcQuestTests : RunTest
{
    /// <summary>A run that has just entered the treasure room, where the helpers wait.</summary>
    private void enterTreasureRoom()
    {
        startGame(Room_HauntedRoom, Room_TreasureRoom);
        startRun();
        leaveThroughTheDoor();
        runUntil(GAME_UPDATE, 15f);
    }

    /// <summary>The helper stands as the treasure room places it; the player talks it through and swipes on.</summary>
    private T talkTo<T>() where T : NPCEntity
    {
        T npc = game.currentRoom.spawnUsingPrefabName<T>(typeof(T).Name);
        npc.position = new Vector2(-1.5f, game.currentRoom.getFloorYPos(2));
        npc.setupDialogue();
        touch(npc, player);
        assertState(TALK_TO_NPC);
        for (int i = 0; i < 100 && !npc.dialogueFinished; i++)
        {
            run(0.5f);
            if (DialogueMenu.instance.m_nextDialogue.gameObject.activeSelf) DialogueMenu.instance.m_nextDialogue.onClick.Invoke();
        }
        Assert.True(npc.dialogueFinished);
        Input.PressKey(KeyCode.RightArrow);
        EngineLoop.Step(1f / 60f);
        Input.ReleaseAll();
        EngineLoop.Step(1f / 60f);
        assertState(GAME_UPDATE);
        return npc;
    }

    [Fact]
    public void HectorAsksForASeenGhostsDefeatsAndPaysWhenTheyAreDone()
    {
        enterTreasureRoom();
        HectorNPCState hector = save.npcData.hectorState;
        Assert.Equal(Dialogue_npc_hector_greeting_1, talkTo<Hector>().dialogueKey);
        Assert.True(hector.met);

        talkTo<Hector>();
        Assert.True(hector.questStarted);
        BeastiaryState enemy = save.beastiaryData.getBeastiaryState(hector.questEnemy);
        Assert.True(enemy.seen && !enemy.isBoss());
        Assert.Equal(enemy.defeatedCount + BeastiaryData.GetHectorQuestDefeatAmount(new GDEBestiaryData(enemy.id)), hector.questCountEnding);

        Assert.Equal(Dialogue_npc_hector_quest_ongoing, talkTo<Hector>().dialogueKey);
        enemy.defeatedCount = hector.questCountEnding;
        // With the sugar bomb charm owned, the pay is 1000 souls and 100 ectoplasm.
        save.charmData.getCharmState(Charm_sugarBombCharm).purchased = true;
        int souls = gameState.totalSoulsCollected;
        Assert.Equal(Dialogue_npc_hector_quest_complete, talkTo<Hector>().dialogueKey);
        Assert.Equal((souls + 1000, 100), (gameState.totalSoulsCollected, gameState.totalEctoplasmCollected));
        Assert.Equal((false, 4), (hector.questStarted, hector.interactions));
        Assert.Equal(1, hector.questsCompleted);
    }

    [Fact]
    public void PaigeOllyAndBunberKeepTheirQuestsAndStoriesInTurn()
    {
        enterTreasureRoom();
        // Paige wants a charm on the run's flashlight: 200 souls and 10 ectoplasm (candy burst owned).
        PaigeNPCState paige = save.npcData.paigeState;
        for (int i = 0; i < 10 && !paige.questStarted; i++) talkTo<Paige>();
        Assert.Equal(Dialogue_npc_paige_quest_ongoing, talkTo<Paige>().dialogueKey);
        save.getFlashlightState(gameState.equipedFlashlight).charms.Add(paige.questCharm);
        save.charmData.getCharmState(Charm_candyBurstCharm).purchased = true;
        Assert.Equal(Dialogue_npc_paige_quest_complete_2, talkTo<Paige>().dialogueKey);
        Assert.Equal((200, 1), (gameState.totalSoulsCollected, paige.questsCompleted));

        // Olly's four slices of lore end with his flashlight.
        for (int i = 0; i < 40 && !save.getFlashlightState(Flashlight_OllysFlashlight).purchased; i++) talkTo<Olly>();
        Assert.True(save.getFlashlightState(Flashlight_OllysFlashlight).purchased);
        Assert.Equal(0, save.npcData.ollyState.loreIndex);

        // Bunber tells the lore of the boss just left, the two tellings in turn.
        Assert.Equal(Dialogue_npc_bunber_ghost_king_a, talkTo<Bunber>().dialogueKey);
        Assert.Equal(Dialogue_npc_bunber_ghost_king_b, talkTo<Bunber>().dialogueKey);
    }
}
