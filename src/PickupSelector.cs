using System;
using UnityEngine;
using Selectionator;
using GameDataEditor;

/// <summary>
/// One pickup the EntityController can drop when an enemy dies, weighted for the selector: a base
/// weight for its kind, scaled by the run's matching drop multiplier, so charms and items that
/// raise a multiplier make that pickup drop more often.
/// </summary>
public class PickupSelector : ISelectable
{
    #region Properties

    public GDEPickupData data { get; set; }
    public GameController gameController { get; set; }

    public float SelectionWeight
    {
        get { return getWeight(); }
        set { }
    }

    #endregion

    #region Public Methods

    public float GetSelectionWeight()
    {
        return getWeight();
    }

    private float getWeight()
    {
        GameState gameState = gameController != null ? gameController.gameState : null;
        string key = data.Key;

        // Small souls drop most; the bigger souls, hearts and ectoplasm are the rare drops.
        if (key == GDEItemKeys.Pickup_smallSoul)
        {
            return 1f * multiplier(gameState, x => x.soulDropMultiplier);
        }
        if (key == GDEItemKeys.Pickup_mediumSoul)
        {
            return 0.25f * multiplier(gameState, x => x.soulDropMultiplier * x.soulBigDropMultiplier);
        }
        if (key == GDEItemKeys.Pickup_largeSoul)
        {
            return 0.1f * multiplier(gameState, x => x.soulDropMultiplier * x.soulBigDropMultiplier);
        }
        if (key == GDEItemKeys.Pickup_heart)
        {
            return 0.1f * multiplier(gameState, x => x.heartDropMultiplier);
        }
        if (key == GDEItemKeys.Pickup_soulHeart)
        {
            return 0.05f * multiplier(gameState, x => x.soulHeartDropMultiplier);
        }
        if (key == GDEItemKeys.Pickup_ectoplasm)
        {
            return 0.05f * multiplier(gameState, x => x.ectoplasmDropMultiplier);
        }

        // Pickups of any other kind are never dropped at random.
        return 0f;
    }

    #endregion

    /// <summary>
    /// Outside a run there is no game state, and the base weights stand.
    /// </summary>
    private static float multiplier(GameState p_gameState, Func<GameState, float> p_multiplier)
    {
        return p_gameState != null ? Mathf.Max(0f, p_multiplier(p_gameState)) : 1f;
    }
}
