/*
 * Runs the hand-off from one room to the next. enter disables input, advances the room index and
 * starts one coroutine. That coroutine waits for the door to open, walks the player through it and
 * closes the transition. It may feed souls to the player for armor, then disables the room and
 * despawns pooled objects. After that it runs the treasure-room map screen, the ghost gift reward
 * and an interstitial ad, in that order. It waits on flags that event handlers clear
 * (m_givingGhostGiftReward, m_showingAd), and only when every wait ends does it switch to
 * GAME_ENTER_ROOM.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using QuickPool;
using EasyMobile;
using BlendModes;
using System;
using System.Collections.Generic;

public class GameExitRoomState : CnCState
{
    /// <summary>
    /// Number of counted room exits before an interstitial is tried. The counter is kept in saved
    /// player data and resets only when an ad is actually shown. With 2, the second counted exit
    /// tries; if no ad is ready, every later exit tries again.
    /// </summary>
    public const int ROOM_EXITS_UNTIL_ADS = 2;
    /// <summary>
    /// Set when an interstitial is shown; the coroutine's last loop spins until the completion
    /// handler clears it.
    /// </summary>
    private bool m_showingAd;

    /// <summary>
    /// Soul sprite spawned for the eating animation; eatSoulsOnKeyFrameEvent jumps it toward the
    /// player and destroys it.
    /// </summary>
    private Transform m_soulForEating;

    private bool m_completeLookingDemoFeatures = false;
    private DemoPopup m_demoPopup;

    private Door m_door;
    private Player m_player;
    private GameHud m_gameHud;

    private bool m_givingGhostGiftReward;
    private LootBoxRewardScreen m_rewardScreen;

    /// <summary>
    /// Input is disabled for the whole transition and is not turned back on in this state. The room
    /// index is incremented before the coroutine starts.
    /// </summary>
    public override void enter()
    {
        m_player = m_gameController.player;
        m_player.input.active = false;

        m_door = m_gameController.currentDoor;
        m_gameController.gameState.incrementRoomIndex();
        m_showingAd = false;

        m_player.stopImmediate();
        startRoomTransition();
    }

    /// <summary>
    /// Detaches itself so each shown ad releases one wait; clearing m_showingAd lets the coroutine
    /// reach the state change.
    /// </summary>
    private void InterstitialAdCompleteHandler(InterstitialAdNetwork p_network, AdPlacement p_location)
    {
        Advertising.InterstitialAdCompleted -= InterstitialAdCompleteHandler;
        m_showingAd = false;
    }

    private void startRoomTransition()
    {
        // The full heal happens before the player's own room-exit hook runs.
        if (m_gameController.gameState.healAfterRoom)
        {
            m_player.health.currentHealth = m_player.health.maxHealth;
        }
        m_player.OnExitRoom();
        // Runs on the state controller across many frames, ending with the change to
        // GAME_ENTER_ROOM.
        m_stateController.StartCoroutine(transitionToNextRoom());
    }

    private IEnumerator transitionToNextRoom()
    {
        // Polls once per frame until the door reports open; GameOpenDoorState opens it just before
        // switching here.
        while (!m_door.m_open) { yield return null; }
        yield return m_gameController.StartCoroutine(m_player.playWalkThroughDoorAnimation(new Vector2(m_door.position.x, m_player.position.y)));

        m_transitionController.close(m_player.m_pivot.position, 0.5f, 48f);

        bool treasureRoom = m_gameController.currentRoom is TreasureRoom;

        // Soul eating runs only when souls are removed after a room (soulRemovalAfterRoom > 0) and
        // never after a treasure room.
        if (m_gameController.gameState.soulRemovalAfterRoom > 0 && !treasureRoom)
        {
            m_soulForEating = GameObject.Instantiate(m_player.m_bigSoulPrefab.transform);

            // Spawns half a unit ahead of the player, with the facing sign choosing the side, and
            // half a unit up. For example, a player at (2,1) facing -1 gives (1.5,1.5).
            Vector2 startPoint = new Vector2(m_player.position.x + 0.5f * m_player.facingDireciton,m_player.position.y + 0.5f);

            m_soulForEating.position = startPoint;
            m_soulForEating.GetComponent<SpriteAnimation>().Play("idle");

            m_player.setToForeground();
            m_player.animator.PlayWithOnKeyFrameEvent("eat-souls", eatSoulsOnKeyFrameEvent);
            // Waits out the whole eat animation while the keyframe callback moves and then
            // destroys the soul.
            yield return new WaitForSeconds(m_player.animator.GetCurrentAnimationLength());

            // With enough souls, the cost is paid and armor grows by four times
            // soulGainFromEating, so a gain of 2 adds 8 armor. With too few souls, the remaining
            // souls are lost and no armor is given.
            if (m_gameController.gameState.totalSoulsCollected >= m_gameController.gameState.soulRemovalAfterRoom)
            {
                m_gameController.gameState.totalSoulsCollected -= m_gameController.gameState.soulRemovalAfterRoom;
                m_player.health.currentArmor += (m_gameController.gameState.soulGainFromEating * 4);
                m_player.updateHealthAnimated();
            }
            else
            {
                m_gameController.gameState.totalSoulsCollected = 0;
            }
            m_player.setToDefaultLayer();
        }
        m_player.hideFlashlight();
        m_player.animator.Play("enter-door");

        m_gameController.currentRoom.OnExitRoom();

        // The one-second waits let the door animation and then the second transition close play
        // out before the room is disabled and the pools are cleared.
        yield return new WaitForSeconds(1f);
        m_gameController.currentRoom.setRoomComponentActive(false);

        m_transitionController.closeNoReset(m_player.m_pivot.position, 0.5f, 0f);

        yield return new WaitForSeconds(1f);
        PoolsManager.DespawnAll();

        // A treasure room shows the map transition screen and waits for it to finish, then fades
        // to black over two seconds. It then rebuilds the overlay and restores fade sorting and
        // flash.
        if (treasureRoom)
        {
            TransitionScreen transitionScreen = m_viewController.open<TransitionScreen>(ViewDefinition.TRANSITION_MAP_SCREEN);
            while (!transitionScreen.finished)
            {
                yield return null;
            }
            m_effectsController.SetScreenFadeSorting("UI", 1000);
            m_effectsController.ScreenFade(Color.black, 1f, 1f);
            yield return new WaitForSeconds(2f);
            m_viewController.close(ViewDefinition.TRANSITION_MAP_SCREEN);
            
            m_transitionController.setupOverlay();
            
            m_effectsController.ResetScreenFadeSorting();
            m_effectsController.StopScreenFlash();
        }

        // The gift is consumed before the reward screen opens; OnOpenedGhostGift clears
        // m_givingGhostGiftReward when the screen finishes closing, which ends the wait below.
        if (m_gameController.gameState.hasGhostGift)
        {
            m_gameHud = m_viewController.getView<GameHud>(ViewDefinition.GAME_HUD);
            m_gameHud.removeGhostGift();
            m_gameHud.showPlayerCurrency();
            m_gameController.gameState.hasGhostGift = false;
            m_givingGhostGiftReward = true;
            m_rewardScreen = m_viewController.open<LootBoxRewardScreen>(ViewDefinition.LOOT_BOX_REWARDS_SCREEN);
            m_rewardScreen.closeComplete += OnOpenedGhostGift;
            
            // Chance out of 100 for an epic charm: 40 until the high-odds gift has been obtained
            // once, 5 afterwards. Range(0, 100) yields 0 to 99, so rand < 40 is a 40 percent
            // chance.
            int oddsForSuperGift = 5;
            if (!m_dataController.playerData.ghostGiftData.highOddsGiftObtained) {
                oddsForSuperGift = 40;
            }
            int rand = UnityEngine.Random.Range(0, 100);
            if(rand < oddsForSuperGift){
                // The flag is saved at once, so the lower odds hold from then on.
                m_dataController.playerData.ghostGiftData.highOddsGiftObtained = true;
                m_dataController.save();
                CharmState superCharm = m_dataController.playerData.charmData.getCharmState(PlayerCharmData.getRandomEpicCharm().Key);
                m_rewardScreen.setupCharmReward(superCharm, LootBoxRewardScreen.LootBoxType.GHOST_GIFT);
            } else{
                CharmState charm = m_dataController.playerData.charmData.getCharmState(PlayerCharmData.getRandomCharmLucky().Key);
                m_rewardScreen.setupCharmReward(charm, LootBoxRewardScreen.LootBoxType.GHOST_GIFT);
            }

            while(m_givingGhostGiftReward){ 
                yield return null;
            }

            Debug.Log("closed completed!!");
            yield return new WaitForSeconds(1f);
            m_gameHud.hideRealCurrency();
        }

        // Ad counting skips treasure rooms and players who have removed ads.
        if (!treasureRoom && !m_dataController.playerData.adsRemoved)
        {
            m_dataController.playerData.adsRoomExitCount++;
            if (m_dataController.playerData.adsRoomExitCount >= ROOM_EXITS_UNTIL_ADS)
            {
                bool readyToShowInterstitial = Advertising.IsInterstitialAdReady();
                if (readyToShowInterstitial)
                {
                    // The counter resets only when an ad is actually shown, and the handler is
                    // attached before the show call so the completion event is caught.
                    m_dataController.playerData.adsRoomExitCount = 0;
                    Advertising.InterstitialAdCompleted += InterstitialAdCompleteHandler;
                    Advertising.ShowInterstitialAd();
                    m_showingAd = true;
                }
            }
        }

        //Destroy all pickups before entering the new room
        PickupEntity[] pickups = GameObject.FindObjectsOfType<PickupEntity>();
        // Walks the array from the end while each pickup destroys itself.
        for (int i = pickups.Length - 1; i > -1; i--)
        {
            pickups[i].destroy();
        }

        // Pickups are cleared first, so this wait only holds the state change until the ad
        // completes.
        while (m_showingAd)
        {
            yield return null;
        }
        m_stateController.changeState(StateDefinition.GAME_ENTER_ROOM);
    }

    /// <summary>
    /// Keyframe callback for the eat-souls animation. Frame 3 launches the soul in a one-bounce,
    /// 0.9 second jump to half a unit above the player, frame 19 destroys it with a shake, and
    /// frames 25 and 40 only play sounds.
    /// </summary>
    public void eatSoulsOnKeyFrameEvent(int frame)
    {
        if (frame == 3)
        {
            AudioController.Play("CandyCurseKickTable");
            Vector2 endPoint = new Vector2(m_player.position.x, m_player.position.y + 0.5f);
            m_soulForEating.DOJump(endPoint, 1f, 1, 0.9f).SetEase(Ease.Linear);
        }
        if (frame == 19)
        {
            AudioController.Play("Candy-Eat");
            m_effectsController.ScreenShake(0.5f);
            // Unity's object-to-bool check skips the destroy if the soul is already gone.
            if (m_soulForEating)
            {
                UnityEngine.Object.Destroy(m_soulForEating.gameObject);
            }

        }
        if (frame == 25)
        {
            AudioController.Play("Candy-Munch");
        }
        if (frame == 40)
        {
            AudioController.Play("Candy-Swallow_Effect");
        }
    }

    /// <summary>
    /// Unsubscribes before closing, so later closes of the reward screen don't reach this state.
    /// </summary>
    private void OnOpenedGhostGift(){
        m_givingGhostGiftReward = false;
        m_rewardScreen.closeComplete -= OnOpenedGhostGift;
        m_viewController.close(ViewDefinition.LOOT_BOX_REWARDS_SCREEN);
    }
}
