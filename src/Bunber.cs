/*
 * Chooses and tracks the dialogue of an NPC that tells lore about the room the player just left.
 * setupDialogue picks one of two dialogue variants for that room, records which lore topic was
 * chosen in a per-instance flag, and makes the talk bubble show whether that dialogue is new. When
 * the player reaches the NPC outside the tutorial, OnPlayerEntered uses those flags to flip the
 * saved variant index, records the dialogue as heard, counts the interaction and saves, then hands
 * the visit to the base class. fadeTo fades the sprite and its shadow and switches the object on
 * or off to match.
 */
using DG.Tweening;
using UnityEngine;

public class Bunber : NPCEntity {

    public FlashWhiteEffect m_flashWhiteEffect; 

    private bool m_isGhostKingLore;
    private bool m_isFireSpiritLore;
    private bool m_isNecroWitchLore;
    private bool m_isPhantomWormLore;
    private bool m_isJackLore;

    public override void initialize() {
        base.initialize();
        // These flags are cleared only here. setupDialogue only ever sets them.
        m_isGhostKingLore = false;
        m_isFireSpiritLore = false;
        m_isNecroWitchLore = false;
        m_isPhantomWormLore = false;
        m_isJackLore = false;
    }

    public override void setupDialogue() {
        base.setupDialogue();
        BunberNPCState state = m_dataController.playerData.npcData.bunberState;
        bool isAdInteraction = (state.interactions + 1) % 5 == 0;
        isAdInteraction = false;
        if (isAdInteraction) {
            m_isAdInteraction = true;
            m_dialogueKey = Random.Range(0,2) == 0 ? GameDataEditor.GDEItemKeys.Dialogue_npc_bunber_ad_reward_1 : GameDataEditor.GDEItemKeys.Dialogue_npc_bunber_ad_reward_2;
        } else if (m_gameController.gameState.lastRoom.Equals(GameDataEditor.GDEItemKeys.Room_HauntedRoom)) {
            // An index of 0 gives variant a and anything else gives variant b. OnPlayerEntered
            // flips the index, so repeated visits after the same room alternate a, b, a.
            m_dialogueKey = state.ghostKingLoreIndex == 0 ? GameDataEditor.GDEItemKeys.Dialogue_npc_bunber_ghost_king_a : GameDataEditor.GDEItemKeys.Dialogue_npc_bunber_ghost_king_b;
            m_isGhostKingLore = true;
        } else if (m_gameController.gameState.lastRoom.Equals(GameDataEditor.GDEItemKeys.Room_HellRoom)) {
            m_dialogueKey = state.fireSpiritLoreIndex == 0 ? GameDataEditor.GDEItemKeys.Dialogue_npc_bunber_fire_spirit_a : GameDataEditor.GDEItemKeys.Dialogue_npc_bunber_fire_spirit_b;
            m_isFireSpiritLore = true;
        } else if (m_gameController.gameState.lastRoom.Equals(GameDataEditor.GDEItemKeys.Room_UndeadRoom)) {
            m_dialogueKey = state.necroWitchLoreIndex == 0 ? GameDataEditor.GDEItemKeys.Dialogue_npc_bunber_necro_witch_a : GameDataEditor.GDEItemKeys.Dialogue_npc_bunber_necro_witch_b;
            m_isNecroWitchLore = true;
        } else if (m_gameController.gameState.lastRoom.Equals(GameDataEditor.GDEItemKeys.Room_GooeyRoom)) {
            m_dialogueKey = state.phantomWormLoreIndex == 0 ? GameDataEditor.GDEItemKeys.Dialogue_npc_bunber_phantom_worm_a : GameDataEditor.GDEItemKeys.Dialogue_npc_bunber_phantom_worm_b;
            m_isPhantomWormLore = true;
        } else if (m_gameController.gameState.lastRoom.Equals(GameDataEditor.GDEItemKeys.Room_PumpkinRoom)) {
            m_dialogueKey = state.jackLoreIndex == 0 ? GameDataEditor.GDEItemKeys.Dialogue_npc_bunber_jack_a : GameDataEditor.GDEItemKeys.Dialogue_npc_bunber_jack_b;
            m_isJackLore = true;
        }
        Utils.setActive(m_talkBubble, true);
        if (m_isAdInteraction) {
            m_talkBubble.Play("quest-complete");
        } else {
            // oldInteractions holds keys the player has already heard, so a key missing from it
            // shows the "new" bubble.
            if (!state.oldInteractions.Contains(m_dialogueKey)) {
                m_talkBubble.Play("new");
            } else {
                m_talkBubble.Play("normal");
            }
        }

    }

    protected override void OnPlayerEntered() {
        StateDefinition currentState = m_stateController.currentState;
        // During the tutorial the visit is only reported to the tutorial state. No save data
        // changes, and base.OnPlayerEntered is not called.
        if (currentState == StateDefinition.TUTORIAL_GAMEPLAY) {
            TutorialStateGameplay state = m_stateController.getState() as TutorialStateGameplay;
            state.OnBunberReached();
        } else {
            BunberNPCState state = m_dataController.playerData.npcData.bunberState;
            if (m_isGhostKingLore) {
                // Maps 0 to 1 and any value of 1 or more to 0, toggling between the two variants.
                state.ghostKingLoreIndex = state.ghostKingLoreIndex < 1 ? 1 : 0;
            }
            if (m_isFireSpiritLore) {
                state.fireSpiritLoreIndex = state.fireSpiritLoreIndex < 1 ? 1 : 0;
            }
            if (m_isNecroWitchLore) {
                state.necroWitchLoreIndex = state.necroWitchLoreIndex < 1 ? 1 : 0;
            }
            if (m_isPhantomWormLore) {
                state.phantomWormLoreIndex = state.phantomWormLoreIndex < 1 ? 1 : 0;
            }
            if (m_isJackLore) {
                state.jackLoreIndex = state.jackLoreIndex < 1 ? 1 : 0;
            }
            if (!m_isAdInteraction) {
                // Each key is added only once, so this path adds no duplicates.
                if (!state.oldInteractions.Contains(m_dialogueKey)) {
                    state.oldInteractions.Add(m_dialogueKey);
                }
            }

            state.interactions++;
            // Saving after the index flip and the record means the next setupDialogue sees the
            // other variant and no "new" bubble for this key.
            m_dataController.save();

            // The achievement controller is notified on every non-tutorial visit, not only the
            // first.
            m_achievementController.OnFinishedBunberQuest();

            base.OnPlayerEntered();
        }
    }

    public void fadeTo(float p_to, float p_duration) {
        m_renderer.DOFade(p_to, p_duration);
        m_shadowRenderer.DOFade(p_to, p_duration);
        // A target of 0 or less hides the object only after the fade has run. Any other target
        // enables it at once so the fade-in is visible.
        if (p_to <= 0) {
            DOVirtual.DelayedCall(p_duration, () => {
                gameObject.SetActive(false);
            });
        } else {
            gameObject.SetActive(true);
        }
    }


}
