/*
 * Fills each treasure pedestal from the game state's treasure queue and places at most one NPC,
 * picked from a list of candidates. initialize sets up the pedestals and builds the candidate
 * list. OnAwake then spawns the pick through setupNPCs, which relies on the selector and list that
 * initialize creates.
 */
using UnityEngine;
using System.Collections.Generic;
using GameDataEditor;
using System;

public class TreasureRoom : Room {
	[Header("Treasure Room Properties")]
	public List<TreasurePedastal> m_treasurePedastals;

	private Selectionator.Selector m_npcSelector;
	private List<NPCSelector> m_npcs;

	public override void initialize() {
		base.initialize();

		GameState gameState = m_gameController.gameState;
		for (int i = 0; i < m_treasurePedastals.Count; ++i) {
			m_treasurePedastals [i].initialize ();
			// Consumes one queued entry per pedestal, so the queue needs at least as many entries
			// as there are pedestals.
			GDETreasureData data = new GDETreasureData (gameState.queuedTreasures.Dequeue ());
			m_treasurePedastals [i].setTreasure (data);
		}

		m_npcSelector = new Selectionator.Selector(Selectionator.SelectionPivot.Mean, Selectionator.SelectionRange.All);
		m_npcs = new List<NPCSelector>();
		m_npcs.Add(new NPCSelector () { npc = "NPC_NONE" });
		m_npcs.Add(new NPCSelector () { npc = "BUNBER" });
		m_npcs.Add(new NPCSelector () { npc = "PAIGE" });
		m_npcs.Add(new NPCSelector () { npc = "HECTOR" });
		if (m_gameController.gameState != null && !string.IsNullOrEmpty(m_gameController.gameState.equipedFlashlight)) {
			FlashlightState currentFlashlight = m_dataController.playerData.getFlashlightState(m_gameController.gameState.equipedFlashlight);
			// OLLY joins the candidates only when the equipped flashlight has at least one charm
			// and none of its charms is the four-eyes charm.
			if (currentFlashlight != null && currentFlashlight.charms != null && currentFlashlight.charms.Count > 0 && !currentFlashlight.charms.Contains(GameDataEditor.GDEItemKeys.Charm_fourEyesCharm)) {
				m_npcs.Add(new NPCSelector () { npc = "OLLY" });
				Debug.Log("added olly");
			}
		}
	}

	public override void OnAwake ()
	{
		setupNPCs ();
	}

	public void setupNPCs() {
		NPCSelector npcChoice = m_npcSelector.Single(m_npcs);
		// NPC_NONE and NPC_DOUBLE spawn nothing; each NPC that is spawned stands on floor 2 at x =
		// 1.5 or -1.5, with scaleX set from its side.
		if (npcChoice.npc.Equals("BUNBER")) {
			Bunber bunber = spawnUsingPrefabName<Bunber>("Bunber", true);
			bunber.position = new Vector2(1.5f, getFloorYPos(2));
			bunber.scaleX = bunber.position.x < 0 ? -1 : 1;
			bunber.setupDialogue();
		} else if (npcChoice.npc.Equals("OLLY")) {
			Olly olly = spawnUsingPrefabName<Olly>("Olly", true);
			olly.position = new Vector2(-1.5f, getFloorYPos(2));
			olly.scaleX = olly.position.x < 0 ? 1 : -1;
			olly.setupDialogue();
		} else if (npcChoice.npc.Equals("PAIGE")) {
			Paige paige = spawnUsingPrefabName<Paige>("Paige", true);
			paige.position = new Vector2(-1.5f, getFloorYPos(2));
			paige.scaleX = paige.position.x < 0 ? 1 : -1;
			paige.setupDialogue();
		} else if (npcChoice.npc.Equals("HECTOR")) {
			Hector hector = spawnUsingPrefabName<Hector>("Hector", true);
			hector.position = new Vector2(-1.5f, getFloorYPos(2));
			hector.scaleX = hector.position.x < 0 ? 1 : -1;
			hector.setupDialogue();
		} else if (npcChoice.npc.Equals("NPC_DOUBLE")) {
		}
		UnityEngine.Debug.LogWarningFormat("NPC = {0}", npcChoice.npc);
	}

	/// <summary>
	/// Picks floor 0 or floor 2, and a side at x = 1.5 or -1.5, each with even odds.
	/// </summary>
	private Vector2 getRandomNPCPosition() {
		int floorIndex = UnityEngine.Random.Range (0, 2) == 0 ? 0 : 2;
		int posSign = UnityEngine.Random.Range(0, 2) == 0 ? 1 : -1;
		return new Vector2 (1.5f * posSign, getFloorYPos(floorIndex));
	}

	public override void OnExitRoom ()
	{
		base.OnExitRoom ();
	}
}
