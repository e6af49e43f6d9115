/*
 * Totals a run's XP from the game state and applies the resulting level-ups to player data at
 * once, in initialize. animateLevelGainRoutine then replays the gain, with one bar fill per level
 * gained. Each level shows a reward popup, and a tutorial dialogue plays once. The finished flag
 * and the background's raycast blocking tell when the screen can be dismissed. The XP info toggle
 * is forwarded through xpInfoTogglePressedAction.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using GameDataEditor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ExperienceBar : ViewComponent
{
    public CanvasGroup m_background;
    public TextMeshProUGUI m_playerLevel;
    public TextMeshProUGUI m_xpGained;
    public Slider m_xpBar;
    public Slider m_extraXpBar;
    
    public Toggle m_xpInfoToggle;
    
    public CanvasGroup m_xpBarOverlay;
    public CanvasGroup m_xpBarOutline;

    public LevelUpRewardPopup m_levelUpRewardPopup;

    public GameObject m_maxLevelContainer;
    
    [Header("Tutorial")]
    public RectTransform m_tutorialFinger;
    
    /// <summary>
    /// XP left over after completed levels are used up; it becomes levelData.xp and drives the
    /// final partial fill.
    /// </summary>
    private int m_xpOverflow;
    private bool m_finished;
    private int m_levelsGained;
    private int m_totalXpGained;
    private Vector2 m_xpBarOutlineOriginalSize;

    private AudioObject m_expMeterFill;

    public int levelsGained
    {
        get { return m_levelsGained; }
    }

    public bool finished
    {
        get { return m_finished; }
    }

    public override void initialize()
    {
        base.initialize();

        m_background.blocksRaycasts = true;
        m_background.interactable = true;

        m_finished = false;

        PlayerData playerData = m_dataController.playerData;

        m_playerLevel.text = playerData.levelData.level.ToString();

        m_xpBar.minValue = 0;
        // The bar bounds are read before the level-ups below are applied, so the animation starts
        // from the state before the run.
        m_xpBar.maxValue = playerData.levelData.getXpNeededForLevel(playerData.levelData.level);
        m_xpBar.value = playerData.levelData.xp;

        m_levelUpRewardPopup.initialize();
        m_levelUpRewardPopup.gameObject.SetActive(false);

        m_xpBarOutlineOriginalSize = m_xpBarOutline.GetComponent<RectTransform>().sizeDelta;

        GameState gameState = m_gameController.gameState;
        int xpSouls = gameState.totalSoulsCollected;
        // Each soul is worth 1, each ghost 10, each room 100 and each point of highest streak 10;
        // 50 souls, 3 ghosts, 2 rooms and streak 4 give 50+30+200+40 = 320.
        int xpGhosts = gameState.totalGhostsDefeated * 10;
        int xpRoomsAmount = gameState.totalRoomsCleared * 100;
        int xpStreakAmount = gameState.highestStreak * 10;
        int xpBonus = 0;

        m_totalXpGained = xpSouls + xpGhosts + xpRoomsAmount + xpStreakAmount;

        // The bonus applies only when the current flashlight carries the xp charm and is truncated
        // to int; 320 at a 0.25 bonus adds 80.
        if (m_gameController.currentFlashlight.charms.Contains(GDEItemKeys.Charm_xpProCharm))
        {
            xpBonus = (int)(m_totalXpGained * m_gameController.gameState.xpPercentBonus);
            m_totalXpGained += xpBonus;
            
        }

        // Tutorial Gameplay forced values so player can advance
        if (!m_dataController.playerData.tutorialData.tutorialGameplayFinished && 
            m_totalXpGained < playerData.levelData.getXpNeededForLevel(2))
        {
            m_totalXpGained = playerData.levelData.getXpNeededForLevel(2);
        }

        m_xpGained.text = string.Format("+ {0}", m_totalXpGained);

        bool loop = true;
        int level = playerData.levelData.level;
        m_levelsGained = 0;
        // With xp 80 plus 320 gained and 300 needed for the current level, the overflow of 100 is
        // positive, so the level rises with 100 left; if the next level needs 500, the loop stops
        // with xp 100. An exact match does not level up.
        m_xpOverflow = playerData.levelData.xp + m_totalXpGained;
        while (loop)
        {
            float overflow = m_xpOverflow - playerData.levelData.getXpNeededForLevel(level);
            if (overflow > 0)
            {
                m_xpOverflow -= playerData.levelData.getXpNeededForLevel(level);
                // Player data changes here, before any animation; the routine subtracts
                // m_levelsGained to recover the starting level.
                playerData.levelData.levelUp();
                m_levelsGained++;
                level++;
            }
            else
            {
                loop = false;
                playerData.levelData.xp = m_xpOverflow;
            }
        }

        m_xpInfoToggle.onValueChanged.AddListener(OnXpInfoToggle);

        // With no level gained the screen is finished at once and stops blocking input, though
        // animateLevelGain can still play the leftover fill.
        if (m_levelsGained <= 0)
        {
            m_finished = true;
            
            m_background.blocksRaycasts = false;
            m_background.interactable = false;
        }
    }

    /// <summary>
    /// Call after initialize; with zero XP it only marks the screen finished and releases input.
    /// </summary>
    public void animateLevelGain()
    {
        if (m_totalXpGained > 0)
        {
            StartCoroutine(animateLevelGainRoutine());
        }
        else
        {
            m_finished = true;
            m_background.blocksRaycasts = false;
            m_background.interactable = false;
        }
    }

    IEnumerator animateLevelsGainUsingExtraXP()
    {
        yield return StartCoroutine(animateLevelGainRoutine());
    }

    IEnumerator animateLevelGainRoutine()
    {
        m_background.DOFade(1f, 0.25f);

        PlayerData playerData = m_dataController.playerData;
        // Rebuilds the starting level, since initialize has already applied every level-up.
        int level = playerData.levelData.level - m_levelsGained;

        float maxPitch = 1f;
        float maxDuration = 2f;
        Tweener xpBarTween = null;
        for (int i = 0; i < m_levelsGained; i++)
        {
      
            m_expMeterFill = AudioController.Play("UI-ExpMeter");
            // Each fill takes 2 s minus the filled fraction, so a half-full bar takes 1.5 s and an
            // empty one 2 s, while the pitch climbs from 1 to 2 as the bar fills.
            float duration = maxDuration - (m_xpBar.value / m_xpBar.maxValue);
            
            xpBarTween = m_xpBar.DOValue(m_xpBar.maxValue, duration).SetEase(Ease.Linear).OnUpdate(delegate()
            {
                m_expMeterFill.pitch =  1f + (m_xpBar.value / m_xpBar.maxValue) * maxPitch;
            });

            yield return new WaitForSeconds(duration);
            
            m_expMeterFill.Stop();
            AudioController.Play("UI-ExpMeterFull");
            
            // The outline is reset to its original size, then the overlay fades in over 0.25 s.
            // Next the outline shows, grows to 1.5 times that size, and fades out with the overlay
            // over 0.25 s.
            m_xpBarOverlay.alpha = 0f;
            m_xpBarOutline.alpha = 0f;
            
            m_xpBarOutline.GetComponent<RectTransform>().sizeDelta = m_xpBarOutlineOriginalSize;
            m_xpBarOverlay.DOFade(1f , 0.25f);
            
            yield return new WaitForSeconds(0.25f);
            
            m_xpBarOutline.alpha = 1f;
            m_xpBarOutline.GetComponent<RectTransform>().DOSizeDelta(m_xpBarOutlineOriginalSize * 1.5f, 0.25f);
            m_xpBarOutline.DOFade(0f , 0.25f);
            m_xpBarOverlay.DOFade(0f , 0.25f);
            
            level++;
            
            m_achievementsController.OnLevelUp();
            
            m_playerLevel.text = level.ToString();
            
            
            //tutorial
            if (!playerData.tutorialData.tutorialGameplayFinished)
            {
                // The flag is set before the dialogue opens, so the finger and dialogue appear for
                // the first level-up only; the finger bobs 10 units right and down until the
                // dialogue finishes.
                playerData.tutorialData.tutorialGameplayFinished = true;
                
                m_tutorialFinger.GetComponent<CanvasGroup>().alpha = 1f;
                Vector2 targetAnchorPos = m_tutorialFinger.anchoredPosition + new Vector2(10f, -10f);
                m_tutorialFinger.DOAnchorPos(targetAnchorPos, 0.5f).SetLoops(-1, LoopType.Yoyo);
                
                DialogueMenu.instance.openDialogue(new GDEDialogueData(GDEItemKeys.Dialogue_bunberTutorial_4), null);
                while (!DialogueMenu.instance.finished)
                {
                    yield return null;
                }
                
                m_tutorialFinger.GetComponent<CanvasGroup>().alpha = 0f;
            }

            // Each level's rewards are shown, and the loop waits frame by frame until the popup
            // reports finished.
            m_levelUpRewardPopup.showRewards(level);
            while (!m_levelUpRewardPopup.finished)
            {
                yield return new WaitForEndOfFrame();
            }

            // Kill(true) forces the fill to its end before the bar is reset for the next level.
            if (xpBarTween != null && xpBarTween.IsActive())
            {
                xpBarTween.Kill(true);
            }
            
            m_xpBar.value = 0f;
            // The max here uses getXpNeededForLevel(level), as initialize does.
            m_xpBar.maxValue = playerData.levelData.getXpNeededForLevel(level);
            
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
        }

        // Use Remaining XP
        if (m_xpOverflow > 0)
        {
            // The leftover fill runs over 2 s and is not awaited, so the background fade and
            // finished flag below happen while it is still filling.
            m_expMeterFill = AudioController.Play("UI-ExpMeter");
            if (xpBarTween != null && xpBarTween.IsActive())
            {
                xpBarTween.Kill(true);
            }
            
            float value = m_xpOverflow;
            
            xpBarTween = m_xpBar.DOValue(value, maxDuration).SetEase(Ease.Linear).OnUpdate(delegate()
            {
                m_expMeterFill.pitch =  1f + (m_xpBar.value / m_xpBar.maxValue) * maxPitch;
            }).OnComplete(m_expMeterFill.Stop);
        }

        m_background.DOFade(0f, 0.25f);

        // Input is released and finished is set as soon as the last level is handled, without
        // waiting for the leftover fill.
        m_background.blocksRaycasts = false;
        m_background.interactable = false;
        m_finished = true;
    }

    private void OnXpInfoToggle(bool p_toggle)
    {
        xpInfoTogglePressedAction(p_toggle);
    }

    /// <summary>
    /// Starts as an empty delegate, so OnXpInfoToggle can always invoke it.
    /// </summary>
    public Action<bool> xpInfoTogglePressedAction = delegate { };
}
