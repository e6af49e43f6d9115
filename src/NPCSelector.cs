/*
 * Gives an NPC a selection weight for the Selectionator library, worked out from the player's
 * current progress. The weight is computed again on every read from the saved NPC, flashlight and
 * bestiary data, and assigning SelectionWeight has no effect. Game and data controllers are
 * fetched lazily and cached per instance.
 */
using System;
using UnityEngine;
using Selectionator;

public class NPCSelector : ISelectable
{
    #region Properties

    /// <summary>
    /// Must be set before any weight is read, because getWeight calls Equals on it and would throw
    /// if it is null.
    /// </summary>
    public string npc { get; set; }

    public float SelectionWeight
    {
        get { return getWeight(); }
        set { }
    }

    // Controller to reduce calls of GetController function.
    private GameController m_gameController;
    private GameController gameController
    {
        get
        {
            if (m_gameController == null) m_gameController = Singleton<ApplicationController>.Instance.getController<GameController>();
            return m_gameController;
        }
    }

    // Controller to reduce calls of GetController function.
    private DataController m_dataController;
    private DataController dataController
    {
        get
        {
            if (m_dataController == null) m_dataController = Singleton<ApplicationController>.Instance.getController<DataController>();
            return m_dataController;
        }
    }

    #endregion

    #region Public Methods

    public float GetSelectionWeight()
    {
        return getWeight();
    }

    /// <summary>
    /// Names that match no branch keep the default weight of 0.125. NPC_NONE gets 0.5 and
    /// NPC_DOUBLE gets 0.0125.
    /// </summary>
    public float getWeight()
    {
        GameState gameState = gameController.gameState;
        float weight = 0.125f;

        if (npc.Equals("NPC_NONE"))
        {
            weight = 0.500f;
        }
        else if (npc.Equals("PAIGE"))
        {
            // PAIGE rises to 0.5 only when her quest has started and the equipped flashlight holds
            // the quest charm; otherwise she keeps 0.125.
            NPCData npcData = dataController.playerData.npcData;
            if (npcData.paigeState.questStarted)
            {
                FlashlightState flashlightState = dataController.playerData.getFlashlightState(gameState.equipedFlashlight);
                if (flashlightState.charms.Contains(npcData.paigeState.questCharm))
                {
                    weight = 0.5f;
                }
            }
        }
        else if (npc.Equals("HECTOR"))
        {
            NPCData npcData = dataController.playerData.npcData;
            if (npcData.hectorState.questStarted)
            {
                // HECTOR rises to 0.5 once the quest enemy's defeat count reaches the quest
                // target. For example, 10 defeats against a target of 10 qualifies.
                BeastiaryState beastiaryState = dataController.playerData.beastiaryData.getBeastiaryState(npcData.hectorState.questEnemy);
                if (beastiaryState.defeatedCount >= npcData.hectorState.questCountEnding)
                {
                    weight = 0.5f;
                }
            }
        }
        else if (npc.Equals("OLLY"))
        {
            // OLLY is never picked while his own flashlight is equipped; otherwise he keeps 0.125.
            if (gameController.gameState.equipedFlashlight.Equals(GameDataEditor.GDEItemKeys.Flashlight_OllysFlashlight))
            {
                weight = 0.0f;
            }
            
        }
        else if (npc.Equals("NPC_DOUBLE"))
        {
            weight = 0.0125f;
        }

        return weight;
    }

    /// <summary>
    /// A plain stored value; nothing in this class reads or sets it.
    /// </summary>
    public float AdjustedSelectionWeight { get; set; }

    #endregion
}
