/*
 * Lets the player examine a treasure on a pedestal while standing in the thinking pose, with the
 * HUD's treasure description offering a take button. Pressing action instead disables the pedestal
 * and sets the player running, without leaving this state. Taking starts a coroutine that flies
 * the treasure into the player and plays an animation whose keyframes drive sounds, flashes, the
 * pedestal vanish and the grant of the treasure. It then opens the pedestal's treasure door and
 * moves to GAME_EXIT_ROOM through it. m_treasureTakePlaying blocks a second take and the action
 * path once a take has begun.
 */
using DG.Tweening;
using GameDataEditor;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameTreasureThinkState : CnCState
{
    /// <summary>
    /// Set on the first take press and not cleared afterwards; it gates both OnTreasureTake and the
    /// action path in update.
    /// </summary>
    protected bool m_treasureTakePlaying;

    private DailyChallengeController m_dailyChallengeController;
    private GameHud m_gameHud;
    private Player m_player;

    public override void enter()
    {
        AudioController.Play("ExamineCharm");
        m_treasureTakePlaying = false;
        m_gameController = m_controller.getController<GameController>();
        m_player = m_gameController.player;
        m_player.playingAnimationFromOutside = true;
        m_player.animator.removeAllCallBacks();
        m_player.animator.Play("thinking");
        m_player.stopImmediate();
        m_gameHud = m_viewController.getView<GameHud>(ViewDefinition.GAME_HUD);
       
        // Attached on enter; OnTreasureTake removes it on the first press.
        m_gameHud.treasureDescriptionView.treasureTakePressedAction += OnTreasureTake;

        m_effectsController = m_controller.getController<EffectsController>();
        m_dailyChallengeController = m_controller.getController<DailyChallengeController>();
    }

    public override void update(float p_delta)
    {
        // Walking away disables the pedestal, hands animation back and clears the current
        // pedestal.
        if (m_player.input.didAction && !m_treasureTakePlaying)
        {
            TreasurePedastal pedastal = m_gameController.currentPedastal;
            pedastal.disable();
            m_player.showFlashlight();
            m_player.forceAnimation = false;
            m_player.playingAnimationFromOutside = false;
            m_player.animator.Play("run");
            m_gameController.setCurrentPedastal(null);
        }
    }

    /// <summary>
    /// Hands animation control back to the player whatever route leaves this state.
    /// </summary>
    public override void exit()
    {
        m_player.forceAnimation = false;
        m_player.playingAnimationFromOutside = false;
    }

    private void OnTreasureTake()
    {
        // Ignores presses once a take has started.
        if (m_treasureTakePlaying) { return; }
        m_gameHud.treasureDescriptionView.treasureTakePressedAction -= OnTreasureTake;
        m_treasureTakePlaying = true;
        // The coroutine reads the current pedestal, so it only starts when one is set.
        if (m_gameController.currentPedastal!= null)
        {
            m_gameController.StartCoroutine(treasureConsume());
        }
        else{
            Debug.LogWarning("Pedastal is null!");
        }
    }

    private IEnumerator treasureConsume()
    {
        m_treasureTakePlaying = true;
        // Collects every pedestal in the scene so the others can vanish when this one is kicked.
        TreasurePedastal[] pedastals = UnityEngine.GameObject.FindObjectsOfType<TreasurePedastal>();
        TreasurePedastal pedastal = m_gameController.currentPedastal;
        Treasure treasure = pedastal.treasure;
        GDETreasureData treasureData = treasure.treasure;
        // A separate sprite on the UI sorting layer at order 1000 takes the treasure's place so it
        // draws above the scene while flying; the pedestal's own treasure is then removed.
        GameObject treasureContainer = new GameObject("treasure", new Type[] { typeof(SpriteRenderer) });
        treasureContainer.transform.position = treasure.position;
        SpriteRenderer treasureRenderer = treasureContainer.GetComponent<SpriteRenderer>();
        treasureRenderer.sprite = Utils.ToSprite(treasureData.icon);
        treasureRenderer.sortingLayerName = "UI";
        treasureRenderer.sortingOrder = 1000;
        pedastal.removeTreasure();

        float jumpDuration = 0.9f;
        string treasureAnimation = string.Empty;

        // Only the CANDY type plays eat-candy; every other type, CURSE included, plays cursed.
        if(treasureData.treasureType.Equals("CANDY")){
            treasureAnimation = "eat-candy";
        } else {
            treasureAnimation = "cursed";
        }

        m_player.forceAnimation = true;
        // Keyframe callback. Frame 3 kicks this pedestal, which vanishes once its kick ends, and
        // vanishes the others. It also launches the sprite in a one-bounce 0.9 second jump to half
        // a unit above the player, and frame 19 hides the sprite with a shake.
        m_player.animator.PlayWithOnKeyFrameEvent(treasureAnimation, (frame) =>
        {
            if (frame == 3)
            {
                AudioController.Play("CandyCurseKickTable");
                
                pedastal.animator.PlayWithCallBack("kicked", () =>
                {
                    AudioController.Play("PedestalVanish");
                    pedastal.animator.Play("vanish");
                });

                for(int i = 0; i < pedastals.Length; i ++){
                    if(pedastals[i] != pedastal) {
                        pedastals[i].vanish();
                    }
                }

                treasureContainer.transform.DOJump(m_player.position + Vector2.up * 0.5f, 1f, 1, jumpDuration).SetEase(Ease.Linear);
            }
            if (frame == 19)
            {
                treasureContainer.gameObject.SetActive(false);
                // 3f / 6f is 0.5, the same shake value used when souls are eaten.
                m_effectsController.ScreenShake(3f / 6f);
                AudioController.Play("Candy-Eat");
            }
            if (frame == 25)
            {
                if(treasureData.treasureType.Equals("CANDY")){
                    AudioController.Play("Candy-Munch");
                } else {
                    AudioController.Play("Curse-Hit");
                }
            }
            // The player is drawn in front from frame 38 until frame 43 restores the default
            // layer.
            if (frame == 38)
            {
                m_player.setToForeground();
                if(treasureData.treasureType.Equals("CURSE")){
                    m_effectsController.ScreenFlashInstant(ColorUtils.ToColor("#593fc6"));   
                    AudioController.Play("Curse-Effect");
                }
            }
            if (frame == 39)
            {
                if(treasureData.treasureType.Equals("CURSE")){
                    m_effectsController.ScreenFlashInstant(ColorUtils.ToColor("#b34ceb"));
                }
            }
            // The treasure is granted on frame 40 for non-candy types and on frame 42 for candy,
            // each time with a white flash and a shake of 1.
            if (frame == 40)
            {
                if(treasureData.treasureType.Equals("CANDY")){
                    AudioController.Play("Candy-Swallow_Effect");
                    
                    m_effectsController.ScreenFlashInstant(ColorUtils.ToColor("#b34ceb"));
                }else {
                    m_effectsController.ScreenFlashInstant(ColorUtils.ToColor("#ffffff"));

                    m_gameController.addTreasure(treasureData.Key);
                    m_effectsController.ScreenShake(1f);
                }
            }
            if (frame == 41)
            {
                if(treasureData.treasureType.Equals("CANDY")){
                    m_effectsController.ScreenFlashInstant(ColorUtils.ToColor("#fd87b8"));
                } else {
                    m_effectsController.StopScreenFlash();
                }
            }
            if (frame == 42)
            {
                if(treasureData.treasureType.Equals("CANDY")){
                    m_effectsController.ScreenFlashInstant(ColorUtils.ToColor("#ffffff"));
                    m_gameController.addTreasure(treasureData.Key);
                    m_effectsController.ScreenShake(1f);
                }
            }
            // Opens the pedestal's treasure door, which the exit state waits on once it becomes
            // the current door.
            if (frame == 43)
            {
                m_player.setToDefaultLayer();
                m_effectsController.StopScreenFlash();
                pedastal.treasureDoor.open();
            }
        });

        // Waits the full animation length before leaving.
        float animationLength = m_player.animator.GetCurrentAnimationLength();
        yield return new WaitForSeconds(animationLength);

        // Clears any flash still showing before the treasure is reported to daily challenges and
        // achievements.
        m_effectsController.StopScreenFlash();

        m_dailyChallengeController.OnTreasureEaten(treasureData);
        m_achievementsController.OnTreasureEaten();

        m_player.animator.Play("idle");
        m_player.forceAnimation = false;
        m_player.showFlashlight();
        // Makes the treasure door current, so GAME_EXIT_ROOM waits on and walks through that door.
        m_gameController.setCurrentDoor(pedastal.treasureDoor);
        m_stateController.changeState(StateDefinition.GAME_EXIT_ROOM);
    }
}
