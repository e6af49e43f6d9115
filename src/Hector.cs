/*
 * Chooses the dialogue for a quest-giving NPC from saved per-player state and applies its outcome
 * when the player arrives. The NPC greets first, then alternates between handing out a kill quest
 * and checking it. setupDialogue runs first: it picks the dialogue key and raises the
 * m_questComplete or m_giveQuest flag. OnPlayerEntered then uses those flags to grant the reward
 * or start a quest, saves, and lets the base class start updateDialogue. updateDialogue fills the
 * quest count and enemy name into the dialogue text before any reward is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Hector : NPCEntity
{
    /// <summary>
    /// Both flags are raised by setupDialogue and read by OnPlayerEntered. They are cleared only in
    /// initialize, so they describe the one talk set up since then.
    /// </summary>
    bool m_questComplete;
    bool m_giveQuest;

    public override float dialogueFaceDir { get { return -scaleX; } }

    public override void initialize()
    {
        base.initialize();
        m_questComplete = false;
        m_giveQuest = false;
    }

    public override void setupDialogue()
    {
        base.setupDialogue();
        HectorNPCState state = m_dataController.playerData.npcData.hectorState;

        bool useAdInteraction = (state.interactions + 1) % 5 == 0;
        useAdInteraction = false;

        if (useAdInteraction)
        {
            m_isAdInteraction = true;
            m_dialogueKey = Random.Range(0, 2) == 0 ? GameDataEditor.GDEItemKeys.Dialogue_npc_hector_ad_reward_1 : GameDataEditor.GDEItemKeys.Dialogue_npc_hector_ad_reward_2;
        }
        else if (!state.met)
        {
            m_dialogueKey = GameDataEditor.GDEItemKeys.Dialogue_npc_hector_greeting_1;
        }
        else if (state.questStarted)
        {
            // check quest completed
            BeastiaryState beastiary = m_dataController.playerData.beastiaryData.getBeastiaryState(state.questEnemy);
            // Completion compares the total defeated count against the stored absolute target, not
            // kills counted since acceptance. For example, with a start of 12 and a target of 17,
            // the fifth kill after accepting the quest completes it.
            if (beastiary.defeatedCount >= state.questCountEnding)
            {
                m_dialogueKey = GameDataEditor.GDEItemKeys.Dialogue_npc_hector_quest_complete;
                m_questComplete = true;
            }
            else
            {
                m_dialogueKey = GameDataEditor.GDEItemKeys.Dialogue_npc_hector_quest_ongoing;
            }
        }
        else
        {
            m_giveQuest = true;
            m_dialogueKey = GameDataEditor.GDEItemKeys.Dialogue_npc_hector_quest_start;
        }

        Utils.setActive(m_talkBubble, true);
        // The bubble shows the quest-complete look whenever the talk carries something beyond
        // chat: a reward, a finished quest or a new quest.
        if (m_isAdInteraction || m_questComplete || m_giveQuest)
        {
            m_talkBubble.Play("quest-complete");
        }
        else
        {
            m_talkBubble.Play("normal");
        }
    }

    protected override void OnPlayerEntered()
    {
        HectorNPCState state = m_dataController.playerData.npcData.hectorState;

        if (m_questComplete)
        {
            CharmState sugarBombState = m_dataController.playerData.charmData.getCharmState(GameDataEditor.GDEItemKeys.Charm_sugarBombCharm);
            // Random.Range(0, 100) yields 0 to 99, so values 0 to 29 choose the charm, a 30%
            // chance that applies only while the charm is unpurchased. Otherwise 1000 souls and
            // 100 ectoplasm are granted.
            if (!sugarBombState.purchased && Random.Range(0, 100) < 30)
            {
                m_charmReward = GameDataEditor.GDEItemKeys.Charm_sugarBombCharm;
            }
            else
            {
                m_soulReward = 1000;
                m_ectoplasmReward = 100;
            }
            // Clearing the quest fields makes the next setupDialogue fall through to the
            // quest-start branch.
            state.questStarted = false;
            state.questEnemy = string.Empty;
            state.questCountStarting = 0;
            state.questCountEnding = 0;
            state.questsCompleted++;

            m_achievementController.OnFinishedHectorQuest();
        }
        else if (m_giveQuest)
        {
            // retrieve possible monsters we've discovered
            List<GameDataEditor.GDEBestiaryData> monsterData = GameDataEditor.GDEDataManager.GetAllItems<GameDataEditor.GDEBestiaryData>();
            List<BeastiaryState> monsterDiscovered = new List<BeastiaryState>();

            for (int i = 0; i < monsterData.Count; i++)
            {
                // not possible with impossible rarity
                if (monsterData[i].rarity.Equals("IMPOSSIBLE")) continue;
                // at least seen
                BeastiaryState beastiaryState = m_dataController.playerData.beastiaryData.getBeastiaryState(monsterData[i].Key);
                // Only seen, non-boss monsters without IMPOSSIBLE rarity qualify; if none qualify
                // no quest is started.
                if (beastiaryState.seen && !beastiaryState.isBoss()) monsterDiscovered.Add(beastiaryState);
            }

            if (monsterDiscovered.Count > 0)
            {
                // select random monster we've seen
                BeastiaryState quest = monsterDiscovered[Random.Range(0, monsterDiscovered.Count)];

                // start tracking
                state.questStarted = true;
                state.questEnemy = quest.id;
                state.questCountStarting = quest.defeatedCount;
                // The target is the current defeat count plus the per-enemy amount. For example,
                // 12 defeated with an amount of 5 stores 17.
                state.questCountEnding = state.questCountStarting + BeastiaryData.GetHectorQuestDefeatAmount(new GameDataEditor.GDEBestiaryData(quest.id));
            }
        }

        // always flag as seen, if we've never seen it already, everything will change instead
        state.met = true;
        state.interactions++;
        // Saving happens before base.OnPlayerEntered starts the dialogue coroutine, so the reward
        // choice and quest changes are stored first.
        m_dataController.save();

        // The base call hides the bubble and hit box, switches the player into the talking state
        // and starts updateDialogue.
        base.OnPlayerEntered();
    }

    public override IEnumerator updateDialogue()
    {
        GameDataEditor.GDEDialogueData dialogue = new GameDataEditor.GDEDialogueData(m_dialogueKey);
        DialogueMenu.instance.openDialogue(dialogue, this);

        // inject quest stuffs as needed
        if (m_dialogueKey.Equals(GameDataEditor.GDEItemKeys.Dialogue_npc_hector_quest_start))
        {
            HectorNPCState state = m_dataController.playerData.npcData.hectorState;
            GameDataEditor.GDEBestiaryData bestiaryData = new GameDataEditor.GDEBestiaryData(state.questEnemy);

            // Paragraph 2 of the quest-start text is treated as a format string, with {0}
            // receiving the number of defeats required and {1} the enemy name.
            DialogueMenu.instance.dialogueParagraphs[2] = string.Format(DialogueMenu.instance.dialogueParagraphs[2],
                                                                        state.questCountEnding - state.questCountStarting,
                                                                        bestiaryData.name);
        }
        if (m_dialogueKey.Equals(GameDataEditor.GDEItemKeys.Dialogue_npc_hector_quest_ongoing))
        {
            HectorNPCState state = m_dataController.playerData.npcData.hectorState;
            GameDataEditor.GDEBestiaryData bestiaryData = new GameDataEditor.GDEBestiaryData(state.questEnemy);

            // The ongoing text fills paragraph 3 the same way. The count shown is the quest's full
            // size (end minus start), not what remains: 17 minus 12 still shows 5 after three
            // kills.
            DialogueMenu.instance.dialogueParagraphs[3] = string.Format(DialogueMenu.instance.dialogueParagraphs[3],
                                                                        state.questCountEnding - state.questCountStarting,
                                                                        bestiaryData.name);
        }

        yield return new WaitForSeconds(0.5f);
        m_animator.Play("talk");

        while (!DialogueMenu.instance.finished)
        {
            yield return null;
        }

        // Souls and ectoplasm are handed over only when both amounts are positive. The quest
        // reward sets both, 1000 and 100.
        if (m_soulReward > 0 && m_ectoplasmReward > 0)
        {
            yield return StartCoroutine(givePlayerSoulAndEctoReward(m_soulReward, m_ectoplasmReward));
        }
        if (!string.IsNullOrEmpty(m_flashlightReward))
        {
            yield return StartCoroutine(givePlayerFlashlightReward(m_flashlightReward));
        }
        if (!string.IsNullOrEmpty(m_charmReward))
        {
            yield return StartCoroutine(givePlayerCharmReward(m_charmReward));
        }

        m_animator.Play("idle");

        // This is set last, after every reward coroutine has finished.
        m_dialogueFinished = true;
    }
}
