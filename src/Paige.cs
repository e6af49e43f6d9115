/*
 * Paige, an NPC, offers a fetch quest: the player must come back with a named charm on the
 * flashlight they have equipped. setupDialogue picks the dialogue key and sets the m_questComplete
 * or m_giveQuest flag. OnPlayerEntered acts on those flags: it grants rewards or picks a quest
 * charm, updates the saved NPC state and saves it. updateDialogue then plays the chosen dialogue,
 * fills the charm name into the text, and hands out any rewards. Both flags start out false in
 * initialize and are then set only in setupDialogue, so that method must run before
 * OnPlayerEntered.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static GameDataEditor.GDEItemKeys;
using UnityEngine;

public class Paige : NPCEntity {

	public override float dialogueFaceDir => -scaleX;

	public SpriteRenderer m_questCharm;

	private bool m_questComplete;
	private bool m_giveQuest;

	public override void initialize() {

		base.initialize();

		m_questComplete = false;
		m_giveQuest = false;

		Utils.setActive(m_questCharm, false);
	}

	public override void setupDialogue() {

		base.setupDialogue();

		var npcState = m_dataController.playerData.npcData.paigeState;
		// Every fifth interaction would give an ad reward; for example, 4 interactions gives (4 +
		// 1) % 5 == 0.
		var hasAdDialogue = (npcState.interactions + 1) % 5 == 0;
		hasAdDialogue = false;

		// Branches are checked in order: ad reward, first meeting, active quest, a 10% chance of a
		// plain greeting, and otherwise a new quest.
		if (hasAdDialogue) {
			m_isAdInteraction = true;
			m_dialogueKey = Random.Range(0, 2) == 0 ? Dialogue_npc_paige_ad_reward_1 : Dialogue_npc_paige_ad_reward_2;
		}
		else if (!npcState.met) {
			m_dialogueKey = Dialogue_npc_paige_greeting_1;
		}
		else if (npcState.questStarted) {

			var flashlightState = m_dataController.playerData.getFlashlightState(m_gameController.gameState.equipedFlashlight);
			// The quest counts as done only when the charm is on the flashlight equipped right
			// now; owning it elsewhere is not enough.
			if (flashlightState.charms.Contains(npcState.questCharm)) {
				m_dialogueKey = Dialogue_npc_paige_quest_complete_1;
				m_questComplete = true;
			}
			else {
				m_dialogueKey = Dialogue_npc_paige_quest_ongoing;
			}
		}
		else if (Random.Range(0, 100) < 10) {
			m_dialogueKey = Random.Range(0, 2) == 0 ? Dialogue_npc_paige_greeting_2 : Dialogue_npc_paige_greeting_3;
		}
		else {
			m_giveQuest = true;
			m_dialogueKey = Dialogue_npc_paige_quest_start;
		}
		Utils.setActive(m_talkBubble, true);
		// Ad, quest-complete and quest-offer talks all use the "quest-complete" bubble animation;
		// plain greetings use "normal".
		if (m_isAdInteraction || m_questComplete || m_giveQuest) {
			m_talkBubble.Play("quest-complete");
		}
		else {
			m_talkBubble.Play("normal");
		}
	}
	protected override void OnPlayerEntered() {

		var npcState = m_dataController.playerData.npcData.paigeState;

		if (m_questComplete) {

			var condyBurstState = m_dataController.playerData.charmData.getCharmState(Charm_candyBurstCharm);
			
			// Gives a 30% chance of the candy burst charm, but only while it has not been bought;
			// otherwise the reward is 200 soul and 10 ectoplasm.
			if (!condyBurstState.purchased && Random.Range(0, 100) < 30) {
				m_charmReward = Charm_candyBurstCharm;
			}
			else {
				m_soulReward = 200;
				m_ectoplasmReward = 10;
			}
			npcState.questStarted = false;
			npcState.questsCompleted++;

			m_achievementController.OnFinishedPaigeQuest();
		}
		else if (m_giveQuest) {

			var equipedFlashlightState = m_dataController.playerData.getFlashlightState(m_gameController.gameState.equipedFlashlight);
			// Candidates are the active charms other than candy burst and not already on the
			// equipped flashlight, so the quest always asks for a charm the player still has to
			// equip.
			var charms = GameDataEditor.GDEDataManager.GetAllItems<GameDataEditor.GDECharmData>().FindAll(x => x.active && !x.Key.Equals(Charm_candyBurstCharm));
			var charmKeys = charms.Select(x => x.Key).ToList();
			charmKeys.Remove(Charm_candyBurstCharm);
			charmKeys.RemoveAll(x => equipedFlashlightState.charms.Contains(x));
			
			npcState.questStarted = true;
			npcState.questCharm = charmKeys[Random.Range(0, charmKeys.Count)];
		}	

		// State changes are saved before base.OnPlayerEntered runs, so the quest and its rewards
		// are stored even if the talk is left early.
		npcState.met = true;
		npcState.interactions++;
		m_dataController.save();

		base.OnPlayerEntered();
	}
	public override IEnumerator updateDialogue() {
		
		var npcState = m_dataController.playerData.npcData.paigeState;
		GameDataEditor.GDECharmData charmData = null;
		// questCharm is read from the saved state; for a new quest, OnPlayerEntered has already
		// assigned it.
		if (!string.IsNullOrEmpty(npcState.questCharm)) {
			charmData = new GameDataEditor.GDECharmData(npcState.questCharm);
		}
		var dialogue = new GameDataEditor.GDEDialogueData(m_dialogueKey);
		DialogueMenu.instance.openDialogue(dialogue, this);

		// Each quest dialogue has a format placeholder in one paragraph, filled with the charm's
		// name after the menu opens; the paragraph index differs by key.
		if (m_dialogueKey.Equals(Dialogue_npc_paige_quest_start)) {
			DialogueMenu.instance.dialogueParagraphs[1] = string.Format(DialogueMenu.instance.dialogueParagraphs[1], charmData.name);
		}
		if (m_dialogueKey.Equals(Dialogue_npc_paige_quest_ongoing)) {
			DialogueMenu.instance.dialogueParagraphs[2] = string.Format(DialogueMenu.instance.dialogueParagraphs[2], charmData.name);
		}
		if (m_dialogueKey.Equals(Dialogue_npc_paige_quest_complete_1)) {
			DialogueMenu.instance.dialogueParagraphs[1] = string.Format(DialogueMenu.instance.dialogueParagraphs[1], charmData.name);
		}

		yield return new WaitForSeconds(0.5f);
		m_animator.Play("talk");
		while (!DialogueMenu.instance.finished) {
			yield return null;
		}
		// On completion, the charm icon bobs 0.5 units up and down for 2 seconds, then a follow-up
		// dialogue plays.
		if (m_dialogueKey.Equals(Dialogue_npc_paige_quest_complete_1)) {

			m_animator.Play("idle");
			m_questCharm.sprite = new GameDataEditor.GDECharmData(npcState.questCharm).icon.ToSprite();
			Utils.setActive(m_questCharm, true);
			m_questCharm.transform.DOMoveY(m_questCharm.transform.position.y + 0.5f, 1f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
			yield return new WaitForSeconds(2f);
			Utils.setActive(m_questCharm, false);

			m_dialogueKey = Dialogue_npc_paige_quest_complete_2;
			dialogue = new GameDataEditor.GDEDialogueData(m_dialogueKey);
			DialogueMenu.instance.openDialogue(dialogue, this);

			yield return new WaitForSeconds(0.5f);
			m_animator.Play("talk");
			while (!DialogueMenu.instance.finished) {
				yield return null;
			}
		}
		// The soul and ectoplasm reward is given only when both amounts are positive.
		if (m_soulReward > 0 && m_ectoplasmReward > 0) {
			yield return StartCoroutine(givePlayerSoulAndEctoReward(m_soulReward, m_ectoplasmReward));
		}
		if (!string.IsNullOrEmpty(m_flashlightReward)) {
			yield return StartCoroutine(givePlayerFlashlightReward(m_flashlightReward));
		}
		if (!string.IsNullOrEmpty(m_charmReward)) {
			yield return StartCoroutine(givePlayerCharmReward(m_charmReward));
		}
		
		m_animator.Play("idle");
		m_dialogueFinished = true;
	}
}
