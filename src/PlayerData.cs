/*
 * Root of the player's save data. It holds currencies and lifetime counters, and owns one instance
 * of each sub-data object, all created in the constructor so a new save has no null members.
 * initialize must run after a save is loaded or created. It syncs flashlight, level, bestiary,
 * treasure, charm and launch-sale data with the current game data, then applies the heart
 * conversion rule.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GameDataEditor;

[System.Serializable]
public class PlayerData
{
    public long timestamp;
    public bool adsRemoved;
    public bool soulDoublerObtained;
    public int souls;    
    public int ectoplasm;
    public int longestCombo;
    public string lastFlashlight;
    public string currentFlashlight;
    public int totalSoulsCollected;
    public int totalEnemiesDefeated;
    public int totalDailyChallengesCompleted;
    public int totalRunsCompleted;
    public int totalReviveAdsWatched;
    public int totalDoubleSoulsAdsWatched;
    public bool initialNotificationOptInGiven;
    public int nextTimeAskForNotificationPopup;
    public int adsRoomExitCount;

    public SolvavanAccountData solvavanAccountData;
    public WhatsNewData whatsNewData;
    public LevelData levelData;    
    public SettingsData settings;
    public FlashlightScreenData flashlightScreenData;
    public LevelSelectMenuData levelSelectMenuData;
    public CharmMenuData charmMenuData;
    public PauseScreenData pauseScreenData;

	public List<FlashlightState> flashlightStates;
    public PlayerCharmData charmData;    
    public DailyChallengeData dailyChallengeData;
    public LoginBonusData loginBonusData;
    public BeastiaryData beastiaryData;
    public TreasureData treasureData;
    public PlayerHeartData heartData;
    public PlayerTutorialData tutorialData;    
    public IAPStoreScreenData iapStoreScreenData;
    public LaunchSaleData launchSaleData;
    public PlayerFacebookData facebookData;
    public NPCData npcData;
    public GhostGiftData ghostGiftData;

    /// <summary>
    /// Starts a new save on the Mollis flashlight with an empty last-flashlight value. Fields not
    /// set here keep their default of 0, false or null.
    /// </summary>
    public PlayerData()
    {
        longestCombo = 0;
        lastFlashlight = string.Empty;
        currentFlashlight = GDEItemKeys.Flashlight_MollisFlashlight;

        solvavanAccountData = new SolvavanAccountData();
        whatsNewData = new WhatsNewData();
        levelData = new LevelData();
        settings = new SettingsData();
        flashlightScreenData = new FlashlightScreenData();
        levelSelectMenuData = new LevelSelectMenuData();
        charmMenuData = new CharmMenuData();
        pauseScreenData = new PauseScreenData();

        flashlightStates = new List<FlashlightState>();
        charmData = new PlayerCharmData();        
        dailyChallengeData = new DailyChallengeData();
        loginBonusData = new LoginBonusData();
        beastiaryData = new BeastiaryData();
        treasureData = new TreasureData();
        heartData = new PlayerHeartData();
        tutorialData = new PlayerTutorialData();        
        iapStoreScreenData = new IAPStoreScreenData();
        launchSaleData = new LaunchSaleData();
        facebookData = new PlayerFacebookData();
        npcData = new NPCData();
        ghostGiftData = new GhostGiftData();
    }

    /// <summary>
    /// evaluateHeartData runs last, so it reads the level value that levelData.initialize has left.
    /// </summary>
    public void initialize()
    {
        initFlashlightStates();
        levelData.initialize();
        beastiaryData.initialize();
        treasureData.initialize();
        charmData.initialize();        
        launchSaleData.initialize();
        evaluateHeartData();        
    }

    /// <summary>
    /// Brings flashlight states in line with the game data. It adds the missing ones and sets every
    /// id from the data row, unlocks whatever state sits first in the list, initializes all of
    /// them, and then removes states with no matching row.
    /// </summary>
    public void initFlashlightStates()
    {
        List<GDEFlashlightData> flashlightDatas = GDEDataManager.GetAllItems<GDEFlashlightData>();        

        for (int i = 0; i < flashlightDatas.Count; i++)
        {            
            FlashlightState flashlightState = getFlashlightState(flashlightDatas[i].Key);
            if (flashlightState == null)
            {
                flashlightState = new FlashlightState();                                
                flashlightStates.Add(flashlightState);
            }
            flashlightState.setId(flashlightDatas[i].Key);
        }
     
        // Throws if the list is empty; with at least one flashlight row in the data there is
        // always an entry.
        flashlightStates[0].locked = false;

        for (int i = 0; i < flashlightStates.Count; i++)
        {
            flashlightStates[i].initialize();
        }

        flashlightStates.RemoveAll(x => flashlightDatas.Find(y => y.Key == x.id) == null);

        // Mollis is always marked purchased, so it has to exist in the game data or this lookup
        // returns null and the next line throws.
        FlashlightState mollisFlashlight = getFlashlightState(GDEItemKeys.Flashlight_MollisFlashlight);
        mollisFlashlight.purchased = true;
    }

    /// <summary>
    /// From level 40 on, any pending heart spirits are cleared and one full heart is granted. For
    /// example, level 40 with 2 spirits and 5 hearts becomes 0 spirits and 6 hearts. Because
    /// spirits drop to zero, later calls do nothing until spirits are gained again.
    /// </summary>
    public void evaluateHeartData()
    {
        if(levelData.level >= 40 && heartData.heartSpirits > 0)
        {
            heartData.heartSpirits = 0;
            heartData.heartSpiritsToBeAdded = 0;
            heartData.hearts = heartData.hearts + 1;
        }
    }

    /// <summary>
    /// Returns null when no state has the key.
    /// </summary>
    public FlashlightState getFlashlightState(string p_key)
    {
        FlashlightState state = flashlightStates.Find(x => x.id == p_key);
        return state;
    }
}
