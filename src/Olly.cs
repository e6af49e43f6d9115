/*
 * Chooses a talk for an NPC that greets first, then mixes cycling tips with a four-part lore
 * sequence. Its state lives in saved player data. setupDialogue picks the key and marks it as a
 * tip or lore. OnPlayerEntered advances the matching index, may grant a flashlight, records the
 * key as heard and saves before the base talk flow starts.
 */
using UnityEngine;

public class Olly : NPCEntity
{
    bool m_isTip;
    bool m_isLore;

    public override float dialogueFaceDir { get { return -scaleX; } }

    public override void initialize()
    {
        base.initialize();
        m_isTip = false;
        m_isLore = false;
    }

    public override void setupDialogue()
    {
        base.setupDialogue();
        OlliNPCState state = m_dataController.playerData.npcData.ollyState;

        bool useAdInteraction = (state.interactions + 1) % 5 == 0;
        useAdInteraction = false;

        if (useAdInteraction)
        {
            m_isAdInteraction = true;
            m_dialogueKey = Random.Range(0, 2) == 0 ? GameDataEditor.GDEItemKeys.Dialogue_npc_olli_ad_reward_1 : GameDataEditor.GDEItemKeys.Dialogue_npc_olli_ad_reward_2;
        }
        else if (!state.met) m_dialogueKey = GameDataEditor.GDEItemKeys.Dialogue_npc_olli_greeting_1;
        else if (state.oldInteractions.Contains(GameDataEditor.GDEItemKeys.Dialogue_npc_olli_lore_1_d) || Random.Range(0, 2) == 0)
        {
            // setup a tip
            if (state.tipIndex == 0) m_dialogueKey = GameDataEditor.GDEItemKeys.Dialogue_npc_olli_tip_1;
            // Tip indices 0 to 4 map to tips 1 to 5. Once lore_1_d has been heard every later talk
            // is a tip; before that a tip is chosen half the time.
            if (state.tipIndex == 1) m_dialogueKey = GameDataEditor.GDEItemKeys.Dialogue_npc_olli_tip_2;
            if (state.tipIndex == 2) m_dialogueKey = GameDataEditor.GDEItemKeys.Dialogue_npc_olli_tip_3;
            if (state.tipIndex == 3) m_dialogueKey = GameDataEditor.GDEItemKeys.Dialogue_npc_olli_tip_4;
            if (state.tipIndex == 4) m_dialogueKey = GameDataEditor.GDEItemKeys.Dialogue_npc_olli_tip_5;
            m_isTip = true;
        }
        else
        {
            // setup a lore slice
            if (state.loreIndex == 0) m_dialogueKey = GameDataEditor.GDEItemKeys.Dialogue_npc_olli_lore_1_a;
            // Lore indices 0 to 3 pick slices a to d in order.
            if (state.loreIndex == 1) m_dialogueKey = GameDataEditor.GDEItemKeys.Dialogue_npc_olli_lore_1_b;
            if (state.loreIndex == 2) m_dialogueKey = GameDataEditor.GDEItemKeys.Dialogue_npc_olli_lore_1_c;
            if (state.loreIndex == 3) m_dialogueKey = GameDataEditor.GDEItemKeys.Dialogue_npc_olli_lore_1_d;
            m_isLore = true;
        }

        // talk bubble fun
        Utils.setActive(m_talkBubble, true);
        // The bubble shows "new" whenever the chosen key is not yet in oldInteractions.
        if (m_isAdInteraction)
        {
            m_talkBubble.Play("quest-complete");
        }
        else if (!state.oldInteractions.Contains(m_dialogueKey))
        {
            m_talkBubble.Play("new");
        }
        else
        {
            m_talkBubble.Play("normal");
        }
    }

    protected override void OnPlayerEntered()
    {
        OlliNPCState state = m_dataController.playerData.npcData.ollyState;

        if (m_isTip)
        {
            state.tipIndex++;
            // The tip index wraps to 0 at TIP_COUNT, so tips repeat in a cycle.
            if (state.tipIndex >= OlliNPCState.TIP_COUNT) state.tipIndex = 0;
        }

        if (m_isLore)
        {
            // player reaches a state of knowledge, introduce OllysFlashlight
            if (state.loreIndex >= OlliNPCState.LORE_COUNT - 1)
                m_flashlightReward = GameDataEditor.GDEItemKeys.Flashlight_OllysFlashlight;
            
            // loop external dialogue slice indexing
            state.loreIndex++;
            // The reward check reads the index before the increment, so the flashlight is granted
            // on the talk that shows slice LORE_COUNT - 1. The index then wraps to 0.
            if (state.loreIndex >= OlliNPCState.LORE_COUNT) state.loreIndex = 0;
        }

        if (!m_isAdInteraction && !state.oldInteractions.Contains(m_dialogueKey))
        {
            // Recording the key before the talk plays makes its bubble read "normal" next time.
            // Once lore_1_d is recorded, setupDialogue always picks tips.
            state.oldInteractions.Add(m_dialogueKey);
        }

        // always flag as seen, if we've never seen it already, everything will change instead
        state.met = true;
        state.interactions++;

        // This is called on every talk, not only on lore ones.
        m_achievementController.OnFinishedOllyTale();

        m_dataController.save();

        base.OnPlayerEntered();
    }
}
