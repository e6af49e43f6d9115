using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;

/// <summary>
/// The state of one run, built fresh by GameController.initializeGame and never saved. Charms and
/// treasures add onto it (GameController.evaluateCharm and addTreasure), pickups, rooms and the
/// player read it, and the end-of-run screens turn its totals into souls, ectoplasm and xp.
/// </summary>
public class GameState
{
    public enum GameMode
    {
        MAIN,
        NORMAL,
        BOSS_RUSH,
        SINGLE_BOSS,
        SINGLE_ROOM
    }

    public GameMode gameMode;

    #region Rooms
    /// <summary>
    /// Room key of the room being played, and its place in GameSettings.roomOrder.
    /// </summary>
    public string currentRoom;
    public int currentRoomIndex;

    /// <summary>
    /// Room key of the room played before this one, empty in the first room.
    /// </summary>
    public string lastRoom;
    #endregion

    #region Flashlight and treasures
    /// <summary>
    /// Key of the flashlight taken into the run: the player's last chosen flashlight.
    /// </summary>
    public string equipedFlashlight;

    /// <summary>
    /// Treasure keys drawn for the run's treasure rooms, three to a room.
    /// </summary>
    public Queue<string> queuedTreasures;
    public List<string> equipedTreasures;
    #endregion

    #region Totals
    public int totalSoulsCollected;
    public int totalEctoplasmCollected;
    public int totalGhostsDefeated;

    /// <summary>
    /// Rooms left with their boss defeated; treasure rooms do not count.
    /// </summary>
    public int totalRoomsCleared;
    public int currentCombo;
    public int highestStreak;
    #endregion

    #region Hearts and armor
    /// <summary>
    /// Whole hearts and soul hearts the player starts the run with.
    /// </summary>
    public int startingHearts;
    public int startingSoulHearts;
    public bool healAfterRoom;
    public int healAfterRoomAmount;
    public bool reviveOnDeath;
    public bool playerRevivedUsingAds;
    public bool bubbleGumShield;
    public int bubbleGumShieldHealth;
    public bool floorHazardImmunity;
    public bool poisonBody;
    public float noDamagePercent;
    public float invincibilityTimeMultiplier;
    #endregion

    #region Damage taken
    /// <summary>
    /// Charms and treasures add to these rather than multiply; GameController keeps them at 0.25
    /// or above.
    /// </summary>
    public float fireDamageMultiplier;
    public float poisonDamageMultiplier;
    public float physicalDamageMultipler;
    public float projectileDamageMultiplier;
    #endregion

    #region Pickups
    /// <summary>
    /// What one pickup is worth: its data value times these.
    /// </summary>
    public float soulValue;
    public float heartValue;
    public float soulHeartValue;
    public float ectoplasmValue;

    public float heartDropMultiplier;
    public float soulHeartDropMultiplier;
    public float soulDropMultiplier;
    public float soulBigDropMultiplier;
    public float ectoplasmDropMultiplier;

    /// <summary>
    /// Relative weights of candy and curse treasures when the run's treasures are drawn.
    /// </summary>
    public float candiesPercent;
    public float cursesPercent;

    /// <summary>
    /// Share of the run's xp given on top of it, 0 for none.
    /// </summary>
    public float xpPercentBonus;
    #endregion

    #region Chain gauge
    public float chainDrainMultiplier;
    public float heartDrainMultiplier;
    public float heartFillMultiplier;
    public bool soulMeter;
    public bool ectoMeter;
    public int soulNumber;
    public int ectoplasmNumber;
    public bool sugarBombGauge;
    public bool candyBurstGauge;
    public int enemyDestroyCount;
    #endregion

    #region Charm and treasure effects
    public float speedMultiplier;
    public bool slippery;
    public bool flashlightsDestroyProjectiles;
    public int soulRemovalAfterRoom;
    public int soulGainFromEating;
    public int dropEmberStepCount;
    public bool hasDiscoveryCharm;
    public bool hasShockwaveCharm;
    public bool hasGhostGift;
    public float bossHealthPercent;
    #endregion

    #region Familiars
    public bool gooberSpawn;
    public bool boobatSpawn;
    public bool ollySpawn;
    public bool reaperSpawn;
    public bool fireflySpawn;
    #endregion

    /// <summary>
    /// Counts and flags start at zero and off. Multipliers, values and percents start at 1, as
    /// charms and treasures multiply into them (or add onto them, for the damage multipliers).
    /// The flashlight and the hearts come from the saved player data, as the main menu shows them.
    /// </summary>
    public GameState()
    {
        gameMode = GameMode.MAIN;
        currentRoom = string.Empty;
        currentRoomIndex = 0;
        lastRoom = string.Empty;

        queuedTreasures = new Queue<string>();
        equipedTreasures = new List<string>();

        invincibilityTimeMultiplier = 1f;
        fireDamageMultiplier = 1f;
        poisonDamageMultiplier = 1f;
        physicalDamageMultipler = 1f;
        projectileDamageMultiplier = 1f;

        soulValue = 1f;
        heartValue = 1f;
        soulHeartValue = 1f;
        ectoplasmValue = 1f;
        heartDropMultiplier = 1f;
        soulHeartDropMultiplier = 1f;
        soulDropMultiplier = 1f;
        soulBigDropMultiplier = 1f;
        ectoplasmDropMultiplier = 1f;
        candiesPercent = 1f;
        cursesPercent = 1f;
        xpPercentBonus = 0f;

        chainDrainMultiplier = 1f;
        heartDrainMultiplier = 1f;
        heartFillMultiplier = 1f;

        speedMultiplier = 1f;
        bossHealthPercent = 1f;

        PlayerData playerData = Singleton<ApplicationController>.Instance.getController<DataController>().playerData;
        equipedFlashlight = playerData.lastFlashlight;
        startingHearts = playerData.heartData.hearts;
        startingSoulHearts = playerData.heartData.soulHearts;
    }

    /// <summary>
    /// Moves the run on to the next room of GameSettings.roomOrder, where boss rooms and treasure
    /// rooms take turns. Leaving a room other than the treasure room counts it as cleared, so a run
    /// started in the Hell room (index 2, one room cleared) matches one that got there from the
    /// Haunted room. Past the end of the order the room stays as it is.
    /// </summary>
    public void incrementRoomIndex()
    {
        if (!currentRoom.Equals(GDEItemKeys.Room_TreasureRoom))
        {
            totalRoomsCleared++;
        }

        lastRoom = currentRoom;
        currentRoomIndex++;
        if (currentRoomIndex < GameSettings.roomOrder.Count)
        {
            currentRoom = GameSettings.roomOrder[currentRoomIndex];
        }
    }
}
