/*
 * Shows the rewards for reaching a level as a series of full-screen pages, one per reward type,
 * run by a single coroutine. showRewards loads the level's progression data, resets the flags and
 * visuals, and starts showRewardsRoutine. The routine steps through the souls, ectoplasm, CP,
 * charm, heart spirit and flashlight pages, showing each one only when the data holds that reward,
 * and waits on each until a button handler raises m_nextPressed or m_finishPressed. After the last
 * page the container fades out; if the level has a mystery reward, a loot box view slides in and
 * its collect callback ends the final wait. Callers poll finished to learn when the whole sequence
 * is over, and initialize must run first because it wires the buttons.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelUpRewardPopup : ViewComponent
{
    public CpRewardPopup m_cpRewardPopup;
    public CharmRewardPopup m_charmRewardPopup;
    public FlashlightRewardPopup m_flashlightRewardPopup;
    public HeartSpiritRewardPopup m_heartSpiritRewardPopup;
    public SoulRewardPopup m_soulRewardPopup;
    public EctoplasmRewardPopup m_ectoplasmRewardPopup;
    public LootBoxRewardView m_lootBoxRewardView;
    public TMPro.TextMeshProUGUI m_levelXUnlockable;
    public TMPro.TextMeshProUGUI m_subHeader;
    public RectTransform m_container;
    public CanvasGroup m_background;
    public Image m_overlay;
    public Button m_nextButton;
    public Button m_finishButton;

    /// <summary>
    /// Raised by the button handlers and by the loot box collect callback; the routine polls them
    /// every frame and clears them before each page so an earlier press cannot skip the next page.
    /// </summary>
    private bool m_nextPressed;
    private bool m_finishPressed;
    /// <summary>
    /// Set to true only at the very end of showRewardsRoutine and exposed through finished.
    /// </summary>
    private bool m_finished;

    private GameDataEditor.GDELevelProgressionData m_levelProgressData;
    /// <summary>
    /// Resting anchored position of the loot box view, captured on its first open so that every
    /// later open slides it back to the same spot.
    /// </summary>
    private Vector2? m_lootBoxOriginalAnchoredPos;

    public bool finished
    {
        get
        {
            return m_finished;
        }
    }

    /// <summary>
    /// Initializes each child popup and hooks both buttons to handlers that set the shared flags.
    /// Only three popups are hidden here; the routine hides all seven before the first page
    /// appears.
    /// </summary>
    public override void initialize()
    {
        base.initialize();

        m_finished = false;

        m_cpRewardPopup.initialize();
        m_charmRewardPopup.initialize();
        m_flashlightRewardPopup.initialize();
        m_heartSpiritRewardPopup.initialize();
        m_soulRewardPopup.initialize();
        m_ectoplasmRewardPopup.initialize();
        m_lootBoxRewardView.initialize();

        m_cpRewardPopup.gameObject.SetActive(false);
        m_charmRewardPopup.gameObject.SetActive(false);
        m_flashlightRewardPopup.gameObject.SetActive(false);

        m_nextButton.onClick.AddListener(new UnityEngine.Events.UnityAction(OnNextButton));
        m_finishButton.onClick.AddListener(new UnityEngine.Events.UnityAction(OnFinishButton));
    }

    /// <summary>
    /// Resets the state and starts the reward sequence for p_level; for example, p_level 7 produces
    /// the header "LVL 7 UNLOCKABLE" with the number shown in white.
    /// </summary>
    public void showRewards(int p_level)
    {
        m_finished = false;
        // The overlay starts as fully transparent white; between pages it fades to opaque and back
        // again as a flash.
        m_overlay.color = new Color(1, 1, 1, 0);
        m_levelProgressData = PlayerUtils.getLevelProgressData(p_level);

        m_nextPressed = false;
        m_finishPressed = false;

        m_background.alpha = 0;

        // The container and this object are activated before StartCoroutine, because Unity cannot
        // start a coroutine on an inactive GameObject.
        m_container.localScale = Vector3.one;
        m_container.gameObject.SetActive(true);
        this.gameObject.SetActive(true);

        m_levelXUnlockable.text = string.Format("LVL <color=white>{0}</color> UNLOCKABLE", p_level);

        StartCoroutine(showRewardsRoutine());
    }

    private void setRewardPopupsInactive()
    {
        m_cpRewardPopup.gameObject.SetActive(false);
        m_charmRewardPopup.gameObject.SetActive(false);
        m_flashlightRewardPopup.gameObject.SetActive(false);
        m_heartSpiritRewardPopup.gameObject.SetActive(false);
        m_soulRewardPopup.gameObject.SetActive(false);
        m_ectoplasmRewardPopup.gameObject.SetActive(false);
        m_lootBoxRewardView.gameObject.SetActive(false);
    }

    /// <summary>
    /// Every reward page follows the same pattern: hide all popups, set the sub-header and buttons,
    /// fill one popup, play a whoosh, wait for a press, then flash the overlay.
    /// </summary>
    private IEnumerator showRewardsRoutine()
    {
        setRewardPopupsInactive();

        // The fade and the punch are not awaited, so the first page is built while they are still
        // playing.
        m_background.DOFade(1, 0.25f);
        m_container.DOPunchScale(Vector2.one * 0.1f, 0.25f, 2, 5f);

        //Show soul rewards
        if (m_levelProgressData.soulReward > 0)
        {
            setRewardPopupsInactive();
            m_subHeader.text = "SOULS OBTAINED";
            m_soulRewardPopup.gameObject.SetActive(true);
            m_nextButton.gameObject.SetActive(true);
            m_finishButton.gameObject.SetActive(false);
            m_soulRewardPopup.setSoulIncrease(m_levelProgressData.soulReward);
            AudioController.Play("UI-Whoosh");

            // Checks once per frame, so a press on either button ends the wait on the next frame.
            while (!m_nextPressed)
            {
                yield return null;
            }

            // The overlay takes 0.25 s to cover the screen and the routine waits for that; the
            // fade back out is not awaited, so the next page is set up while the overlay is still
            // covering it.
            m_overlay.DOFade(1, 0.25f);
            yield return new WaitForSeconds(0.25f);

            m_overlay.DOFade(0, 0.25f);
        }

        //Show Ectoplasm rewards
        setRewardPopupsInactive();
        // The souls page relies on showRewards having cleared this flag; every later page clears
        // it here, after leaving the previous page.
        m_nextPressed = false;
        if (m_levelProgressData.ectoplasmReward > 0)
        {
            setRewardPopupsInactive();
            m_subHeader.text = "ECTOPLASM OBTAINED";
            m_ectoplasmRewardPopup.gameObject.SetActive(true);
            m_nextButton.gameObject.SetActive(true);
            m_finishButton.gameObject.SetActive(false);
            m_ectoplasmRewardPopup.setEctoplasmIncrease(m_levelProgressData.ectoplasmReward);
            AudioController.Play("UI-Whoosh");

            while (!m_nextPressed)
            {
                yield return null;
            }

            m_overlay.DOFade(1, 0.25f);
            yield return new WaitForSeconds(0.25f);

            m_overlay.DOFade(0, 0.25f);
        }

        //Cp rewards.
        setRewardPopupsInactive();
        m_nextPressed = false;
        if (m_levelProgressData.cpReward > 0)
        {
            m_subHeader.text = "MAX CP INCREASED";
            m_cpRewardPopup.gameObject.SetActive(true);
            m_nextButton.gameObject.SetActive(true);
            m_finishButton.gameObject.SetActive(false);
            m_cpRewardPopup.setCpIncrease(m_levelProgressData.cpReward);
            AudioController.Play("UI-Whoosh");

            while (!m_nextPressed)
            {
                yield return null;
            }

            m_overlay.DOFade(1, 0.25f);
            yield return new WaitForSeconds(0.25f);

            m_overlay.DOFade(0, 0.25f);
        }

        //Charm rewards.
        setRewardPopupsInactive();
        m_nextPressed = false;
        // charmReward and flashlightReward are strings in which "none" means there is no reward of
        // that kind.
        if (!m_levelProgressData.charmReward.Equals("none"))
        {
            m_subHeader.text = "NEW CHARM AVAILABLE";
            m_charmRewardPopup.gameObject.SetActive(true);
            m_nextButton.gameObject.SetActive(true);
            m_finishButton.gameObject.SetActive(false);
            m_charmRewardPopup.setCharm(m_levelProgressData.charmReward, false);
            AudioController.Play("UI-Whoosh");

            while (!m_nextPressed)
            {
                yield return null;
            }
            // Called only after the player leaves the charm page with Next, before the overlay
            // flash.
            m_charmRewardPopup.giveEctoplasm();
            m_overlay.DOFade(1, 0.25f);
            yield return new WaitForSeconds(0.25f);

            m_overlay.DOFade(0, 0.25f);
        }

        //Heart Spirit rewards
        setRewardPopupsInactive();
        m_nextPressed = false;
        if (m_levelProgressData.heartSpiritReward > 0)
        {
            m_subHeader.text = "COLLECTED HEART SPIRIT";
            m_heartSpiritRewardPopup.gameObject.SetActive(true);
            m_nextButton.gameObject.SetActive(true);
            m_finishButton.gameObject.SetActive(false);
            m_heartSpiritRewardPopup.setHeartSpiritIncrease(m_levelProgressData.heartSpiritReward);
            AudioController.Play("UI-Whoosh");

            while (!m_nextPressed)
            {
                yield return null;
            }

            m_overlay.DOFade(1, 0.25f);
            yield return new WaitForSeconds(0.25f);
            m_overlay.DOFade(0, 0.25f);
        }

        //Flashlight rewards.
        setRewardPopupsInactive();
        // Both flags are cleared because this page waits on one or the other, depending on
        // mysteryReward.
        m_finishPressed = false;
        m_nextPressed = false;
        if (!m_levelProgressData.flashlightReward.Equals("none"))
        {
            m_subHeader.text = "NEW FLASHLIGHT AVAILABLE";
            m_flashlightRewardPopup.gameObject.SetActive(true);
            // When a mystery reward follows, this page shows Next; otherwise it is the last page
            // and shows Finish. Both handlers set both flags, so the two loops differ only in
            // which button is visible.
            m_nextButton.gameObject.SetActive(m_levelProgressData.mysteryReward);
            m_finishButton.gameObject.SetActive(!m_levelProgressData.mysteryReward);
            m_flashlightRewardPopup.setFlashlight(m_levelProgressData.flashlightReward, false);
            AudioController.Play("UI-Whoosh");

            if (m_levelProgressData.mysteryReward)
            {
                while (!m_nextPressed)
                {
                    yield return null;
                }
            }
            else
            {
                while (!m_finishPressed)
                {
                    yield return null;
                }
            }
        }

        // The closing transition runs even when no flashlight page was shown. The overlay covers
        // the screen for 0.25 s, the container is hidden under it, and then the overlay and the
        // background fade out together.
        m_overlay.DOFade(1, 0.25f);
        yield return new WaitForSeconds(0.25f);

        float dissolveTime = 0.25f;
        m_container.gameObject.SetActive(false);
        m_overlay.DOFade(0, dissolveTime);
        m_background.DOFade(0, dissolveTime);

        yield return new WaitForSeconds(dissolveTime);

        //Loot box rewards
        m_finishPressed = false;
        // The flags are cleared so that only OnCollectCharm's completion, which sets them, ends
        // the loot box wait.
        m_nextPressed = false;
        if (m_levelProgressData.mysteryReward)
        {
            openLootBoxRewardView();
            while (!m_finishPressed)
            {
                yield return null;
            }
        }

        // Raised last, after every page and the optional loot box, so a caller polling finished
        // sees true only once all rewards have been granted.
        m_finished = true;
        this.gameObject.SetActive(false);

        //Make sure activated back 
        m_container.gameObject.SetActive(true);
    }

    /// <summary>
    /// Picks a random charm, looks up the player's state for it, sets up the loot box view with it
    /// and subscribes OnCollectCharm to its collect event. It then makes the view visible and
    /// interactive and slides it up from below the screen.
    /// </summary>
    private void openLootBoxRewardView()
    {
        GameDataEditor.GDECharmData charmData = PlayerCharmData.getRandomCharm();

        m_lootBoxRewardView.gameObject.SetActive(true);
        m_lootBoxRewardView.setupCharmReward(m_dataController.playerData.charmData.getCharmState(charmData.Key));
        m_lootBoxRewardView.collectAction += OnCollectCharm;

        var canvasGroup = m_lootBoxRewardView.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 1.0f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;

        if (!m_lootBoxOriginalAnchoredPos.HasValue)
        {
            m_lootBoxOriginalAnchoredPos = Utils.getRect(m_lootBoxRewardView).anchoredPosition;
        }
        Vector2 originalAnchoredPos = m_lootBoxOriginalAnchoredPos.Value;
        // Starting y is minus half the target screen height, minus half the view's height; for
        // example, a 1920 screen and a 600 view give -960 - 300 = -1260.
        Utils.getRect(m_lootBoxRewardView).anchoredPosition = new Vector2(0, -m_viewController.targetScreenSize.y * 0.5f - Utils.getRect(m_lootBoxRewardView).sizeDelta.y * 0.5f);

        // Over one second, OutBack overshoots slightly past the stored resting y before it settles
        // there.
        Utils.getRect(m_lootBoxRewardView).DOAnchorPosY(originalAnchoredPos.y, 1.0f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Fades the view out over 0.8 s while sliding it back below the screen over 1 s. Only when the
    /// slide completes does it raise both flags, turn off input and hide the view, which lets the
    /// routine finish.
    /// </summary>
    private void OnCollectCharm()
    {
        CanvasGroup lootBoxCanvasGroup = m_lootBoxRewardView.GetComponent<CanvasGroup>();
        lootBoxCanvasGroup.DOFade(0.0f, 0.8f);

        Vector2 currentAnchoredPos = new Vector2(0, -m_viewController.targetScreenSize.y * 0.5f - Utils.getRect(m_lootBoxRewardView).sizeDelta.y * 0.5f);
        Utils.getRect(m_lootBoxRewardView).DOAnchorPosY(currentAnchoredPos.y, 1.0f).SetEase(Ease.InBack).OnComplete(() =>
        {
            m_nextPressed = true;
            m_finishPressed = true;
            lootBoxCanvasGroup.interactable = false;
            lootBoxCanvasGroup.blocksRaycasts = false;
            m_lootBoxRewardView.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Both handlers set both flags, so either button ends whichever wait is currently running.
    /// </summary>
    private void OnNextButton()
    {
        m_nextPressed = true;
        m_finishPressed = true;
    }

    private void OnFinishButton()
    {
        m_nextPressed = true;
        m_finishPressed = true;
    }
}
