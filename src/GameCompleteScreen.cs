/*
 * Drives the end-of-game results screen. open clears the doubled flag, initializes the experience
 * bar and popups, attaches button and purchase handlers, and starts completeSequence as a
 * coroutine. That sequence plays the intro tweens and may double the run's souls up to twice: once
 * when the player owns the soul doubler, and again when ads are removed or soulsDoubled is set
 * while the double-souls popup is up. It ends by animating the level gain. Exit and share raise
 * their events only after the experience bar reports finished, and a loading overlay covers the
 * screen while a remove-ads purchase runs.
 */
using System;
using System.Collections;
using DG.Tweening;
using EasyMobile;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameCompleteScreen : CnCView {
    public RectTransform m_molliHappyRect;
    public GameObject m_circleMask;
    public GameObject m_lightMask;

    [Space]
    public CanvasGroup m_soulDoublerMaskBackground;
    public CanvasGroup m_soulDoublerEffectOverlay;
    public GameObject m_x2Multiplier, m_x2Particle;
    public GameObject m_x4Multiplier, m_x4Particle;

    [Space]
    public SoulCounterView m_soulsEarnedCounter;
    public ExperienceBar m_experienceBar;
    public ExperienceInfoTallyPopup m_experienceInfoTallyPopup;
    public DoubleSoulsPopup m_doubleSoulsPopup;
    public Button m_doubleSoulsButton;
    public IAPItem m_removeAdsItem;
    public Button m_shareButton;
    public Button m_exitButton;
    public CanvasGroup m_exitButtonOverlay;
    
    [Space]
    public CanvasGroup m_loadingOverlay;
    public TextMeshProUGUI m_loadingLabel;

    /// <summary>
    /// Each event starts with an empty delegate so Invoke does not throw when no one has
    /// subscribed.
    /// </summary>
    public event Action doubleSouls = delegate { };
    public event Action exit = delegate { };
    public event Action share = delegate { };

    /// <summary>
    /// Reset to false on every open. completeSequence reads it only after the double-souls popup is
    /// inactive, to decide whether the second doubling runs.
    /// </summary>
    private bool m_soulsDoubled;

    public bool soulsDoubled {
        get { return m_soulsDoubled; }
        set { m_soulsDoubled = value; }
    }

    public override void open() {
        m_soulsDoubled = false;
        m_experienceBar.initialize();
        m_experienceInfoTallyPopup.initialize();
        m_doubleSoulsPopup.initialize();
        // Listeners are added on every open, so removeListeners has to run before the next open or
        // each handler is attached twice.
        addListeners();
        StartCoroutine(completeSequence());
    }

    private IEnumerator completeSequence() {
        if (m_dataController.playerData.adsRemoved) {
            m_removeAdsItem.gameObject.SetActive(false);
        } else {
            m_removeAdsItem.setItemId("Remove Ads");
        }

        AudioController.Play("Continue");
        m_molliHappyRect.DOPunchScale(Vector2.one * 0.25f, 1f, 2, 10f);
        // Looping -1 times with Yoyo makes the exit overlay pulse between its current alpha and 1
        // for as long as the tween lives.
        m_exitButtonOverlay.DOFade(1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);

        yield return new WaitForSeconds(1f);

        // First doubling, played only when the player owns the soul doubler.
        if (m_dataController.playerData.soulDoublerObtained) {
            yield return StartCoroutine(doubleSoulsAnimation());
        }

        // With ads removed, the second doubling is granted without the popup. Otherwise the popup
        // is offered only after the gameplay tutorial is finished and when at least one soul was
        // collected.
        if (m_dataController.playerData.adsRemoved) {
            m_soulsDoubled = true;
        } else if (m_dataController.playerData.tutorialData.tutorialGameplayFinished && m_gameController.gameState.totalSoulsCollected > 0) {
            m_doubleSoulsPopup.open();
        }

        // Polls once per frame while the popup object is active; if it is inactive, the loop
        // passes at once. Anything that sets soulsDoubled before the popup closes triggers the
        // doubling below.
        while (m_doubleSoulsPopup.gameObject.activeSelf) { yield return null; }

        if (m_soulsDoubled) {
            yield return StartCoroutine(doubleSoulsAnimation());
        }
        
        m_experienceBar.animateLevelGain();
    }

    /// <summary>
    /// Doubles gameState.totalSoulsCollected behind a mask, with a shake and a counter animation.
    /// The x2 badge also serves as a marker: if it is already showing, this is the second doubling,
    /// so the x4 badge and particle replace it. Example: 10 souls with the doubler owned and ads
    /// removed goes 10→20 with x2, then 20→40 with x4.
    /// </summary>
    private IEnumerator doubleSoulsAnimation() {
        var isx4 = false; 
        var multiplier = m_x2Multiplier;
        var particle = m_x2Particle;
        
        if (m_x2Multiplier.activeInHierarchy) {
            isx4 = true;
            multiplier = m_x4Multiplier;
            particle = m_x4Particle;
        }
        
        // The mask blocks raycasts during the animation so taps do not reach the buttons beneath
        // it.
        m_soulDoublerMaskBackground.blocksRaycasts = true;
        m_soulDoublerMaskBackground.interactable = true;
        m_soulDoublerMaskBackground.DOFade(1f, 0.25f);
        multiplier.getRect().DOShakeAnchorPos(0.5f, 100f, 10);
        m_soulDoublerEffectOverlay.DOFade(1f, 0.5f);

        AudioController.Play("UI-ClaimReward");
        yield return new WaitForSeconds(0.5f);
        
        m_soulDoublerEffectOverlay.getRect().localScale = Vector3.one;
        m_soulDoublerEffectOverlay.getRect().DOScale(Vector3.one * 1.2f, 0.5f).SetEase(Ease.OutBack);
             
        yield return new WaitForSeconds(0.25f);
        m_soulDoublerEffectOverlay.DOFade(0f, 0.25f);

        var gameState = m_gameController.gameState;
        // The counter animates from the old total to twice that total, flowing from the
        // double-souls button. The stored total is doubled only on the next line.
        m_soulsEarnedCounter.createRewardFlow(gameState.totalSoulsCollected, gameState.totalSoulsCollected * 2, m_doubleSoulsButton.GetComponent<RectTransform>(), false);
        gameState.totalSoulsCollected *= 2;

        AudioController.Play("Pickup-Heart");

        if (isx4) {
            m_x2Multiplier.SetActive(false);
            m_x2Particle.SetActive(false);
        }
        
        multiplier.SetActive(true);
        particle.SetActive(true);
        yield return new WaitForSeconds(0.25f);
        // Input is released 0.25s after the badge appears, while the mask is still fading out.
        m_soulDoublerMaskBackground.blocksRaycasts = false;
        m_soulDoublerMaskBackground.interactable = false;
        m_soulDoublerMaskBackground.DOFade(0f, 0.5f);
        yield return new WaitForSeconds(0.5f);
    }

    public void addListeners() {
        m_doubleSoulsButton.onClick.AddListener(OnDoubleSoulsButton);
        m_exitButton.onClick.AddListener(OnExitButton);
        m_shareButton.onClick.AddListener(OnShare);
        m_experienceBar.xpInfoTogglePressedAction += OnToggleExperienceInfo;
        m_removeAdsItem.purchaseStartedHandler += OnPurchaseStarted;
        m_removeAdsItem.purchaseCompleteHandler += OnPurchaseComplete;
        m_removeAdsItem.purchaseFailureHandler += OnPurchaseFailure;
    }

    public void removeListeners() {
        m_doubleSoulsButton.onClick.RemoveListener(OnDoubleSoulsButton);
        m_exitButton.onClick.RemoveListener(OnExitButton);
        m_shareButton.onClick.RemoveListener(OnShare);
        m_experienceBar.xpInfoTogglePressedAction -= OnToggleExperienceInfo;
        m_removeAdsItem.purchaseStartedHandler -= OnPurchaseStarted;
        m_removeAdsItem.purchaseCompleteHandler -= OnPurchaseComplete;
        m_removeAdsItem.purchaseFailureHandler -= OnPurchaseFailure;
    }

    /// <summary>
    /// Only raises doubleSouls; the doubling itself happens in completeSequence once soulsDoubled
    /// is true.
    /// </summary>
    public void OnDoubleSoulsButton() {
        doubleSouls.Invoke();
    }

    public void OnExitButton() {
        // Clicks made before the level-gain animation finishes are ignored.
        if (m_experienceBar.finished) {
            exit.Invoke();
        }
    }

    public void OnShare() {
        if (m_experienceBar.finished) {
            share.Invoke();
        }
    }

    private void OnToggleExperienceInfo(bool p_value) {
        if (p_value) {
            m_experienceInfoTallyPopup.open();
        } else {
            m_experienceInfoTallyPopup.close();
        }
    }

    /// <summary>
    /// The store id argument is not used, so every started purchase shows the same message.
    /// </summary>
    private void OnPurchaseStarted(string p_id) {
        showOverlay("CONNECTING TO STORE...");
    }
    
    private void OnPurchaseComplete(IAPProduct p_product) {
        hideOverlay();
    }

    /// <summary>
    /// Failure hides the overlay the same way completion does.
    /// </summary>
    private void OnPurchaseFailure(IAPProduct p_product) {
        hideOverlay();
    }

    public void showOverlay(string p_message) {
        m_loadingOverlay.blocksRaycasts = true;
        m_loadingOverlay.interactable = true;
        m_loadingOverlay.DOFade(1f, 0.5f);
        m_loadingLabel.text = p_message;
    }

    /// <summary>
    /// Raycast blocking and interactivity stay on until the 0.5s fade ends, so the screen stays
    /// covered while it fades.
    /// </summary>
    public void hideOverlay() {
        m_loadingOverlay.DOFade(0f, 0.5f).OnComplete(() => {
            m_loadingOverlay.blocksRaycasts = false;
            m_loadingOverlay.interactable = false;
        });
    }
}
