/*
 * Runs the screen shown when the player dies, offering a timed continue before game over. open
 * resets every visual and builds a per-second table of mask sizes, and introFuzz fades the screen
 * in. introFuzz then either leaves the countdown running or jumps straight to the game-over path.
 * While the state is CONTINUE, each frame shrinks the circular mask, opens eyes outside it, shakes
 * the scared figure and counts down. Reaching zero, or the skip path, starts the game-over
 * coroutine, which ends with optional soul doubling and the level-gain animation. A rewarded-ad
 * tap parks the screen in WAIT, and revive() then plays the revive sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using EasyMobile;

using Random = UnityEngine.Random;

using DG.Tweening;

/// <summary>
/// m_currentState selects what Update does each frame. The public fields are scene references
/// assigned in the Inspector, and every method dereferences them without null checks.
/// </summary>
public class ContinueScreen : CnCView
{
    //-------------------------------------------------------------------------
    //Public Variables

    public bool m_exitWithoutContinueChance;

    /// <summary>
    /// Only CONTINUE and GAMEOVER make Update do work. The other states leave the screen idle while
    /// coroutines or event listeners move it on.
    /// </summary>
    public State m_currentState;

    /// <summary>
    /// Countdown length in seconds. open truncates it to an int to size the circle-size table, so
    /// 10.5 gives 10 entries. It must be at least 1, because OnSkipContinueButton reads the table's
    /// last entry.
    /// </summary>
    public float CONTINUE_MAX_TIME = 10f;

    [Header("Buttons")]
    public Button m_reviveWithRewardedAdsButton;
    public Button m_reviveWithSoulsButton;
    public Button m_doubleSoulsButton;
    public IAPItem m_removeAdsItem;
    public Button m_moreGamesButton;
    public Button m_leaderboardButton;
    public Button m_achievementsButton;
    public Button m_shareButton;
    public Button m_exitButton;
    public CanvasGroup m_exitButtonOverlay;    
    public Button m_skipContinueButton;
    public CanvasGroup m_skipContinueButtonCanvas;

    //-------------------------------------------------------------------------
    //Events

    public event Action reviveWithRewardedAd = delegate { };
    /// <summary>
    /// Like every event here, this one starts with an empty delegate, so the button handlers can
    /// invoke it without a null check even when nothing has subscribed.
    /// </summary>
    public event Action doubleSouls = delegate { };
    public event Action moreGames = delegate { };
    public event Action leaderboard = delegate { };
    public event Action achievements = delegate { };
    public event Action restart = delegate { };
    public event Action exit = delegate { };
    public event Action share = delegate { };   

    //-------------------------------------------------------------------------
    //Protected Variables

    protected float m_circleMaxSize = 140f;
    /// <summary>
    /// Lower bound of the mask diameter. The mask shrinks from m_circleMaxSize to this value over
    /// the countdown and grows back to the maximum on revive.
    /// </summary>
    protected float m_circleMinSize = 70f;
    /// <summary>
    /// Seconds left in the countdown; open resets it and updateContinueState decrements it.
    /// </summary>
    protected float m_continueTime;

    /// <summary>
    /// Target mask diameter for each whole second of the countdown, filled in open.
    /// </summary>
    protected float[] m_circleSizes;
    protected float m_circleDecreaseInterval;
    protected float m_circleDecreaseTimer;
    /// <summary>
    /// Index into m_circleSizes of the size currently tweened to.
    /// </summary>
    protected int m_currentCircleSize;

    protected Tweener m_circleTween;

    [Space]
    [Header("General Properties")]

    public CanvasGroup m_mainCanvasGroup;

    public HeartContainer m_heartContainer;

    public CanvasGroup m_purchaseOverlay;
    public TextMeshProUGUI m_connectingLabel;

    [Header("Soul Doubler")]
    [Space]
    public CanvasGroup m_soulDoublerMaskBackground;
    public CanvasGroup m_soulDoublerEffectOverlay;
    public GameObject m_x2Multiplier;
    public GameObject m_x2Particle;
    public GameObject m_x4Multiplier;
    public GameObject m_x4Particle;

    [Space]
    [Header("Countdown Sequence")]

    public RectTransform m_circleMask;
    /// <summary>
    /// Eyes still hidden; updateContinueState moves them one at a time into m_openEyes.
    /// </summary>
    protected List<RectTransform> m_closedEyes;
    protected List<RectTransform> m_openEyes;
    public RectTransform m_eyeContainer;
    public TextMeshProUGUI m_countDownLabel;
    /// <summary>
    /// Holds the seconds between two eye openings; see how open computes it.
    /// </summary>
    protected float m_eyesPerSecond;
    protected float m_openEyeTimer;

    [Space]
    [Header("Continue -> GameOver Transition")]
    
    public RectTransform m_molliScaredRect;
    public CanvasGroup m_molliScaredShine;
    public CanvasGroup m_molliScaredShadow;
    /// <summary>
    /// Signed one-unit step for the shake. It flips sign after each move, so the figure jitters
    /// around its start position instead of drifting.
    /// </summary>
    protected int m_molliShakeOffset;
    protected float m_molliShakeMaxDelay;
    protected float m_molliShakeDelay;

    public RectTransform m_molliGhostRect;
    public CanvasGroup m_molliGhostShine;
    public CanvasGroup m_molliGhostShadow;

    public RectTransform m_molliFlashlight;

    public RectTransform m_continueBanner;
    public RectTransform m_gameOverBanner;

    public CanvasGroup m_gameHudHeader;
    public CanvasGroup m_footerCanvasGroup;
    public CanvasGroup m_gameOverHeader;
    public CanvasGroup m_gameOverBody;
    public CanvasGroup m_gameOverFooter;

    public CanvasGroup m_gameOverBlendMode;

    [Space]
    [Header("Continue -> Revive Transition")]

    public GameObject m_molliContainer;
    public GameObject m_continueBackground;
    public GameObject m_continueMask;
    public RectTransform m_molliHappyRect;

    public GameObject m_reviveBackground;
    public GameObject m_reviveContainer;

    public GameObject m_flashlightCutout;

    [Header("Game Over Stuff")]
    [Space]
    public SoulCounterView m_soulsEarnedCounter;
    public ExperienceBar m_experienceBar;
    public ExperienceInfoTallyPopup m_experienceInfoTallyPopup;
    public DoubleSoulsPopup m_doubleSoulsPopup;

    [Space]
    [Header("Free With Ads Properties")]
    public GameObject m_heartIcon;
    public GameObject m_adIcon;
    public TextMeshProUGUI m_reviveHelpText;

    /// <summary>
    /// Read by the game-over coroutine to decide whether to play a doubling. That coroutine also
    /// sets it itself when ads are removed.
    /// </summary>
    [HideInInspector]
    public bool m_soulsDoubled = false;

    /// <summary>
    /// Set by revive and cleared again by open.
    /// </summary>
    protected bool m_revive = false;

    public Animator m_molliGhost;
    public Animator m_molliGhostSpotlight;    
    //-------------------------------------------------------------------------
    //CnC Methods

    public override void open()
    {
        // On this layout flag, both headers are pushed 20 units down before anything animates.
        if(m_iPhoneX)
        {
            this.getRect(m_gameHudHeader).anchoredPosition = new Vector2(0f, -20f);
            this.getRect(m_gameOverHeader).anchoredPosition = new Vector2(0f, -20f);
        }

        // Resets the countdown. The state reads INTRO only while the rest of the screen is rebuilt
        // below.
        m_continueTime = CONTINUE_MAX_TIME;
        m_currentState = State.INTRO;        

        //Molli Eyes
        m_openEyes = new List<RectTransform>();
        m_closedEyes = new List<RectTransform>();

        m_doubleSoulsPopup.initialize();    
        // Every child of the eye container starts disabled, hidden and in the closed list, so a
        // reopened screen begins with no eyes showing.
        for(int i = 0; i < m_eyeContainer.childCount; i++)
        {
            RectTransform child = m_eyeContainer.GetChild(i) as RectTransform;
            child.GetComponent<EyeView>().disable();
            child.gameObject.SetActive(false);
            m_closedEyes.Add(child);
        }

        m_soulDoublerMaskBackground.alpha = 0f;
        m_soulDoublerEffectOverlay.alpha = 0f;
        m_x2Particle.SetActive(false);
        m_x2Multiplier.SetActive(false);
        m_x4Multiplier.SetActive(false);
        m_x4Particle.SetActive(false);

        m_purchaseOverlay.alpha = 0f;
        m_purchaseOverlay.blocksRaycasts = false;
        m_purchaseOverlay.interactable = false;

        m_openEyeTimer = 0f;
        // Spreads all eye openings over 90% of the countdown. With 10 seconds and 20 eyes that is
        // 0.45 s per eye, so the last one opens around the 9 s mark. With no children the float
        // division yields infinity, and the eye step is skipped anyway by its count check.
        m_eyesPerSecond = (m_continueTime * 0.9f) / m_closedEyes.Count;

        // The shake starts one unit to the left and then repeats every 0.05 s.
        m_molliShakeOffset = -1;
        m_molliShakeMaxDelay = 0.05f;
        m_molliShakeDelay = m_molliShakeMaxDelay;
        
        //-----------------------------------------------

        m_currentState = State.CONTINUE;

        // The state is now CONTINUE, so Update runs the countdown from the next frame, and the
        // mask steps down once per second.
        m_circleDecreaseInterval = 1f;
        m_circleDecreaseTimer = m_circleDecreaseInterval;
        // One target size per whole second. With the defaults (140 to 70 over 10 s) each step is 7
        // units, giving 133, 126 and so on down to 70 in the last entry, which the skip path uses.
        m_circleSizes = new float[(int) m_continueTime];
        m_circleMask.sizeDelta = new Vector2(m_circleMaxSize, m_circleMaxSize);
        m_currentCircleSize = 0;

        for(int i = 0; i < m_circleSizes.Length; i++)
        {
            float totalCircleSizeDifference = (m_circleMaxSize - m_circleMinSize);
            float circleSizeDifferencePerSecond = totalCircleSizeDifference / m_continueTime;

            float newCircleSize = m_circleMaxSize - circleSizeDifferencePerSecond * (i + 1);
            m_circleSizes[i] = newCircleSize;
        }

        // With ads removed, the revive button drops its ad icon and reads as free.
        if(m_dataController.playerData.adsRemoved)
        {
            m_adIcon.SetActive(false);
            m_reviveHelpText.text = "FREE";
        }

        m_revive = false;

        m_gameOverBlendMode.alpha = 0f;

        // The heart row shows the player's health at the moment of death.
        GameController gameController = m_controller.getController<GameController>();
        Player player = gameController.player;

        m_heartContainer.setHealth(player.health);

        // The skip button stays invisible and untappable unless the continue branch below fades it
        // in.
        m_skipContinueButtonCanvas.alpha = 0f;
        m_skipContinueButtonCanvas.blocksRaycasts = false;
        m_skipContinueButtonCanvas.interactable = false;

        // No continue is offered before the gameplay tutorial is finished, after an ad revive
        // already used this run, or when offline with ads enabled. In that case the game-over
        // banner is shown from the start, and the game-over coroutine later skips its banner swap.
        if(!m_dataController.playerData.tutorialData.tutorialGameplayFinished 
            || m_gameController.gameState.playerRevivedUsingAds
            || !internetConnected)
        {
            m_continueBanner.gameObject.SetActive(false);

            m_gameOverBanner.gameObject.SetActive(true);

            m_reviveWithRewardedAdsButton.gameObject.SetActive(false);

            m_countDownLabel.gameObject.SetActive(false);
            m_skipContinueButton.gameObject.SetActive(false);
        }
        else
        {
            // When a continue is offered, the skip button becomes tappable and fades in after a 2
            // s delay.
            DG.Tweening.DOVirtual.DelayedCall(2f, () =>
            {
                m_skipContinueButtonCanvas.blocksRaycasts = true;
                m_skipContinueButtonCanvas.interactable = true;
                m_skipContinueButtonCanvas.DOFade(1f, 0.5f);
            });
        }

        // After its fade, the intro coroutine decides whether the countdown keeps running or the
        // game-over path starts at once.
        StartCoroutine(introFuzz());

        // Paired with removeListeners in outroFuzz. Opening twice without a close in between would
        // register each handler twice.
        addListeners();
    }

    public override void close()
    {
        // Teardown is deferred: the outro fades first and only then calls the base close.
        StartCoroutine(outroFuzz());
    }

    void Update()
    {
        // Only two states need per-frame work. INTRO, REVIVE, WAIT and FINISHED leave Update idle,
        // which is how a rewarded-ad tap freezes the countdown.
        switch(m_currentState)
        {
            case State.CONTINUE:
                updateContinueState();
                break;
            case State.GAMEOVER:
                updateGameOverState();
                break;
        }
    }

    void updateContinueState()
    {
        // Once per second, tweens the mask to the next table size. Past the table's end the timer
        // keeps going negative and no further tween starts, so the mask holds its last size.
        m_circleDecreaseTimer -= Time.deltaTime;
        if(m_circleDecreaseTimer <= 0f)
        {
            m_currentCircleSize++;
            if(m_currentCircleSize < m_circleSizes.Length)
            {
                float newCircleSize = m_circleSizes[m_currentCircleSize];
                m_circleDecreaseTimer = m_circleDecreaseInterval;
                m_circleMask.DOSizeDelta(new Vector2(newCircleSize, newCircleSize), 0.9f).SetEase(Ease.OutElastic);
            }            
        }

        // Opens one eye every m_eyesPerSecond seconds, preferring one placed outside the current
        // circle, until none remain closed.
        if(m_closedEyes.Count > 0)
        {
            m_openEyeTimer += Time.deltaTime;

            if(m_openEyeTimer >= m_eyesPerSecond)
            {
                RectTransform eye = getRandomClosedEye();
                eye.gameObject.SetActive(true);
                eye.GetComponent<EyeView>().enable();
                m_closedEyes.Remove(eye);
                m_openEyes.Add(eye);
                m_openEyeTimer = 0f;
            }
        }

        // Every 0.05 s the scared figure and its shadow move by the same signed step, then the
        // sign flips, so both jitter together by one unit.
        m_molliShakeDelay -= Time.deltaTime;
        if(m_molliShakeDelay <= 0f)
        {
            m_molliScaredRect.anchoredPosition = new Vector2(
                m_molliScaredRect.anchoredPosition.x + m_molliShakeOffset,
                m_molliScaredRect.anchoredPosition.y);

            var shadow = m_molliScaredShadow.GetComponent<RectTransform>();   
            shadow.anchoredPosition = new Vector2(
                shadow.anchoredPosition.x + m_molliShakeOffset,
                shadow.anchoredPosition.y);             

            m_molliShakeOffset *= -1;
            m_molliShakeDelay = m_molliShakeMaxDelay;
        }

        m_continueTime -= Time.deltaTime;

        // Shows the remaining seconds rounded up: 9.3 s shows 10 and 0.4 s shows 1.
        m_countDownLabel.text = ((int)m_continueTime + 1).ToString();

        // Switching to GAMEOVER stops Update calling this method, so the transition coroutine is
        // started only once.
        if(m_continueTime <= 0f)
        {
            AudioController.Stop("Molly ShakingLoop");
            m_countDownLabel.gameObject.SetActive(false);
            m_currentState = State.GAMEOVER;
            StartCoroutine(completeToGameOverTransitionPhil());
        }        
    }

    /// <summary>
    /// Nothing runs per frame in this state; the game-over coroutine drives everything.
    /// </summary>
    void updateGameOverState()
    {
    }

    IEnumerator introFuzz()
    {
        // The screen starts invisible and fades in under a pixelation burst. The effect ramps up
        // for 0.5 s while the canvas fades in, then ramps back down.
        m_mainCanvasGroup.alpha = 0f;

        EffectsController effects = m_controller.getController<EffectsController>();
        CameraFilterPack_Pixel_Pixelisation pixelEffect = effects.GetScreenEffect<CameraFilterPack_Pixel_Pixelisation>(EffectsController.ScreenEffect.PIXELATION);

        // The pixelation steps run only if the effects controller returned a component. The fade
        // and the state choice happen either way.
        if (pixelEffect)
        {
            pixelEffect._SizeX = 0.1f;
            pixelEffect._SizeY = 0.1f;
            pixelEffect._Pixelisation = 0.1f;

            pixelEffect.enabled = true;
            DOTween.To(() => pixelEffect._SizeX, x => pixelEffect._SizeX = x, 1f, 0.5f);
            DOTween.To(() => pixelEffect._SizeY, x => pixelEffect._SizeY = x, 1f, 0.5f);
            DOTween.To(() => pixelEffect._Pixelisation, x => pixelEffect._Pixelisation = x, 32f, 0.5f);
        }

        m_mainCanvasGroup.DOFade(1f, 0.5f);

        yield return new WaitForSeconds(0.5f);

        if (pixelEffect)
        {
            DOTween.To(() => pixelEffect._SizeX, x => pixelEffect._SizeX = x, 0.1f, 0.5f);
            DOTween.To(() => pixelEffect._SizeY, x => pixelEffect._SizeY = x, 0.1f, 0.5f);
            DOTween.To(() => pixelEffect._Pixelisation, x => pixelEffect._Pixelisation = x, 0.1f, 0.5f);
        }

        // Stops the effect a quarter second into its 0.5 s ramp down.
        yield return new WaitForSeconds(0.25f);

        effects.StopScreenEffect(EffectsController.ScreenEffect.PIXELATION);

        // This is the exact negation of the no-continue test in open, so the countdown sounds
        // start only when a continue was offered. Otherwise the skip path begins game over
        // directly.
        if(internetConnected && m_dataController.playerData.tutorialData.tutorialGameplayFinished && !m_gameController.gameState.playerRevivedUsingAds)
        {
            AudioController.Play("Molly ShakingLoop");
            AudioController.Play("Countdown");
            m_currentState = State.CONTINUE;
        }
        else
        {
            OnSkipContinueButton();
        }
    }

    IEnumerator outroFuzz()
    {
        // Listeners go first, so no button reacts while the screen fades out.
        removeListeners();

        // Mirror of introFuzz: the canvas fades from fully visible to hidden under the same
        // pixelation burst.
        m_mainCanvasGroup.alpha = 1f;

        EffectsController effects = m_controller.getController<EffectsController>();
        CameraFilterPack_Pixel_Pixelisation pixelEffect = effects.GetScreenEffect<CameraFilterPack_Pixel_Pixelisation>(EffectsController.ScreenEffect.PIXELATION);

        if (pixelEffect)
        {
            pixelEffect._SizeX = 0.1f;
            pixelEffect._SizeY = 0.1f;
            pixelEffect._Pixelisation = 0.1f;

            pixelEffect.enabled = true;
            DOTween.To(() => pixelEffect._SizeX, x => pixelEffect._SizeX = x, 1f, 0.5f);
            DOTween.To(() => pixelEffect._SizeY, x => pixelEffect._SizeY = x, 1f, 0.5f);
            DOTween.To(() => pixelEffect._Pixelisation, x => pixelEffect._Pixelisation = x, 32f, 0.5f);
        }

        m_mainCanvasGroup.DOFade(0f, 0.5f);

        yield return new WaitForSeconds(0.5f);

        if (pixelEffect)
        {
            DOTween.To(() => pixelEffect._SizeX, x => pixelEffect._SizeX = x, 0.1f, 0.5f);
            DOTween.To(() => pixelEffect._SizeY, x => pixelEffect._SizeY = x, 0.1f, 0.5f);
            DOTween.To(() => pixelEffect._Pixelisation, x => pixelEffect._Pixelisation = x, 0.1f, 0.5f);
        }

        yield return new WaitForSeconds(0.25f);

        effects.StopScreenEffect(EffectsController.ScreenEffect.PIXELATION);

        // The base close runs only after the 0.75 s outro.
        base.close();
    }

    /// <summary>
    /// Plays the death-to-ghost transformation, reveals the results, runs up to two soul doublings
    /// and then starts the level-gain animation. Both callers, the countdown timeout and
    /// OnSkipContinueButton, set GAMEOVER first.
    /// </summary>
    IEnumerator completeToGameOverTransitionPhil()
    {
        // The remove-ads offer is hidden when already bought; otherwise it is pointed at its
        // product id.
        if (m_dataController.playerData.adsRemoved)
        {
            m_removeAdsItem.gameObject.SetActive(false);
        }
        else
        {
            m_removeAdsItem.setItemId("Remove Ads");
        }

        m_experienceBar.initialize();
        m_experienceInfoTallyPopup.initialize();
        m_experienceInfoTallyPopup.GetComponent<CanvasGroup>().alpha = 0f;

        // All eyes are shown, including any that never opened, and stop floating while the blend
        // overlay fades in for 1 s. Footer input is cut at once.
        float pauseDuration = 1f;

        //Make eyes visible
        for (int i = 0; i < m_eyeContainer.childCount; i++)
        {
            Transform child = m_eyeContainer.GetChild(i);
            child.gameObject.SetActive(true);

            EyeView eye = child.GetComponent<EyeView>();
            eye.m_float = false;
        }

        m_gameOverBlendMode.DOFade(1f, pauseDuration);
        m_footerCanvasGroup.DOFade(0f, pauseDuration);
        m_footerCanvasGroup.blocksRaycasts = false;

        yield return new WaitForSeconds(pauseDuration);

        // After the pause, the blend overlay fades back out and the eyes start floating again.
        m_gameOverBlendMode.DOFade(0f, pauseDuration);

        //Enable silly wiggle for the eyes
        for (int i = 0; i < m_eyeContainer.childCount; i++)
        {
            Transform child = m_eyeContainer.GetChild(i);
            EyeView eye = child.GetComponent<EyeView>();
            eye.m_float = true;
        }

        float fadeTime = 1f;
        m_molliScaredShine.DOFade(1f, fadeTime * 0.5f);
        m_molliScaredShadow.DOFade(0f, fadeTime);     
        m_gameHudHeader.DOFade(0f, fadeTime);      
        AudioController.Play("GameOverTransformSoul");
        yield return new WaitForSeconds(fadeTime * 0.5f);

        // The scared figure shrinks to nothing while the ghost grows from 23 by 27 to its authored
        // size, which is captured before being overwritten.
        m_molliScaredRect.DOSizeDelta(Vector2.zero, fadeTime * 0.5f);

        Vector2 molliGhostTargetSize = m_molliGhostRect.sizeDelta;
        m_molliGhostRect.sizeDelta = new Vector2(23f, 27f);
        m_molliGhostRect.gameObject.SetActive(true);

        m_molliGhostRect.DOSizeDelta(molliGhostTargetSize, fadeTime * 0.5f);

        // Banner swap: the continue banner flattens to twice its width and zero height. The
        // game-over banner then starts from that flat size and springs to the continue banner's
        // original size. When open already showed the game-over banner, the swap is skipped.
        Vector2 continueBannerSize = m_continueBanner.sizeDelta;
        Vector2 targetBannerSize = new Vector2(m_continueBanner.sizeDelta.x * 2f, 0f);

        if(m_continueBanner.gameObject.activeSelf)
        {
            m_continueBanner.DOSizeDelta(targetBannerSize, fadeTime * 0.5f).SetEase(Ease.OutBack);
        }

        yield return new WaitForSeconds(fadeTime * 0.5f);

        if(!m_gameOverBanner.gameObject.activeSelf)
        {
            m_continueBanner.gameObject.SetActive(false);
            m_gameOverBanner.sizeDelta = targetBannerSize;
            m_gameOverBanner.gameObject.SetActive(true);
            m_gameOverBanner.DOSizeDelta(continueBannerSize, fadeTime).SetEase(Ease.OutElastic);                     
        }

        // The flashlight starts on the ghost and bounces out to its authored position.
        Vector2 molliFlashlightTargetPos = m_molliFlashlight.anchoredPosition;
        m_molliFlashlight.anchoredPosition = m_molliGhostRect.anchoredPosition;
        m_molliFlashlight.gameObject.SetActive(true);
        m_molliFlashlight.DOAnchorPos(molliFlashlightTargetPos, fadeTime).SetEase(Ease.OutBounce);

        m_molliGhostShine.DOFade(0f, fadeTime * 0.5f);
        m_molliGhostShadow.DOFade(1f, fadeTime * 0.5f);
        m_eyeContainer.GetComponent<CanvasGroup>().DOFade(0.5f, fadeTime);
        yield return new WaitForSeconds(fadeTime * 0.5f);
        m_molliGhost.Play("Idle");
        m_molliGhostSpotlight.Play("Idle");
        // The results fade in and become interactive once the ghost is idle.
        m_gameOverHeader.DOFade(1f, fadeTime * 0.5f);
        m_gameOverBody.DOFade(1f, fadeTime * 0.5f);
        m_gameOverFooter.DOFade(1f, fadeTime * 0.5f);
        m_experienceInfoTallyPopup.GetComponent<CanvasGroup>().DOFade(1f, fadeTime * 0.5f);
        m_gameOverFooter.blocksRaycasts = true;
        m_gameOverFooter.interactable = true;
        // Infinite yoyo loop, so this pulse runs until the tween is killed elsewhere.
        m_exitButtonOverlay.DOFade(1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        m_experienceInfoTallyPopup.GetComponent<CanvasGroup>().blocksRaycasts = true;
        m_experienceInfoTallyPopup.GetComponent<CanvasGroup>().interactable = true;

        // The results body bobs 4 units up and down, and the mask pulses between its minimum and 4
        // units larger, both forever.
        RectTransform body = m_gameOverBody.transform as RectTransform;
        Vector2 pos = body.anchoredPosition;
        body.DOAnchorPos(pos + new Vector2(0f, 4f), 1f).SetLoops(-1, LoopType.Yoyo);
        m_circleMask.DOSizeDelta(new Vector2(m_circleMinSize + 4f, m_circleMinSize + 4f), 1f).SetLoops(-1, LoopType.Yoyo);

        yield return new WaitForSeconds(0.4f);

        // An owned soul doubler doubles the souls first. A second doubling below is then shown as
        // x4.
        if (m_dataController.playerData.soulDoublerObtained)
        {
            yield return StartCoroutine(doubleSoulsAnimation());
        }

        // With ads enabled, the double-souls popup is offered only when online, past the tutorial
        // and with at least one soul. The loop then waits until the popup is inactive, and ends at
        // once if it never opened.
        if(m_dataController.playerData.adsRemoved == false)
        {
            if (Application.internetReachability != NetworkReachability.NotReachable
                && m_dataController.playerData.tutorialData.tutorialGameplayFinished
                && m_gameController.gameState.totalSoulsCollected > 0)
            {
                m_doubleSoulsPopup.open();
            }

            while (m_doubleSoulsPopup.gameObject.activeSelf)
                yield return null;
        }        
        else
        {
            // With ads removed, the doubling is granted automatically after a short pause, without
            // the popup.
            yield return new WaitForSeconds(0.25f);
            m_soulsDoubled = true;
        }    

        // Example: 15 souls with the doubler owned and ads removed becomes 30, then 60, and the x4
        // badge replaces x2.
        if (m_soulsDoubled)
        {
            yield return StartCoroutine(doubleSoulsAnimation());
        }

        // Runs last, only after any doubling coroutine has finished.
        m_experienceBar.animateLevelGain();
    }

    /// <summary>
    /// Doubles gameState.totalSoulsCollected behind an input-blocking overlay, with a shaken badge
    /// and a flash, and leaves the x2 or x4 badge showing.
    /// </summary>
    IEnumerator doubleSoulsAnimation()
    {        
        bool isx4 = false;
        GameObject multiplier = m_x2Multiplier;
        GameObject particle = m_x2Particle;
        // A visible x2 badge means a doubling already happened on this screen, so this one is
        // shown as x4.
        if (m_x2Multiplier.activeInHierarchy)
        {
            isx4 = true;
            multiplier = m_x4Multiplier;
            particle = m_x4Particle;
        }

        // The mask background blocks all input for the length of the animation and releases it
        // near the end.
        m_soulDoublerMaskBackground.blocksRaycasts = true;
        m_soulDoublerMaskBackground.interactable = true;
        m_soulDoublerMaskBackground.DOFade(1f, 0.25f);
        this.getRect(multiplier).DOShakeAnchorPos(0.5f, 100f, 10, 90f, false, true);

        m_soulDoublerEffectOverlay.DOFade(1f, 0.5f);
        AudioController.Play("UI-ClaimReward");

        yield return new WaitForSeconds(0.5f);

        this.getRect(m_soulDoublerEffectOverlay).DOScale(Vector3.one * 1.2f, 0.5f).SetEase(Ease.OutBack);


        yield return new WaitForSeconds(0.25f);

        m_soulDoublerEffectOverlay.DOFade(0f, 0.25f);   

        GameState gameState = m_gameController.gameState;
        // The counter animates from the old total to the doubled one, starting at the double-souls
        // button. The stored total is doubled only after that flow is started.
        m_soulsEarnedCounter.createRewardFlow(gameState.totalSoulsCollected, gameState.totalSoulsCollected * 2, m_doubleSoulsButton.GetComponent<RectTransform>(), false);
        gameState.totalSoulsCollected = gameState.totalSoulsCollected * 2;

        AudioController.Play("Pickup-Heart");

        // On x4, the x2 badge and particle are hidden so only one badge shows.
        if (isx4)
        {
            m_x2Multiplier.SetActive(false);
            m_x2Particle.SetActive(false);
        }

        multiplier.SetActive(true);
        particle.SetActive(true);

        yield return new WaitForSeconds(0.25f);

        m_soulDoublerMaskBackground.blocksRaycasts = false;
        m_soulDoublerMaskBackground.interactable = false;
        m_soulDoublerMaskBackground.DOFade(0f, 0.5f);

        yield return new WaitForSeconds(0.5f);
    }

    IEnumerator continueToReviveSequence()
    {
        EffectsController effects = m_controller.getController<EffectsController>();
        CameraFilterPack_Blur_Focus focus = null;

        if (focus)
        {
            focus.enabled = true;
            focus.CenterX = 0f;
            focus.CenterY = -0.1f;

            focus._Eyes = 64f;
            focus._Size = 0.2f;

            DOTween.To(() => focus._Eyes, x => focus._Eyes = x, 16f, 0.8f);
            DOTween.To(() => focus._Size, x => focus._Size = x, 5f, 0.8f);
        }

        // Swaps the continue visuals for the revive ones in a single frame. The figure, banner,
        // countdown and cutout turn off, and the revive background and container turn on.
        m_continueBackground.SetActive(false);
        m_continueMask.SetActive(false);

        m_molliContainer.SetActive(false);
        m_continueBanner.gameObject.SetActive(false);
        m_countDownLabel.gameObject.SetActive(false);

        m_flashlightCutout.SetActive(false);

        m_reviveBackground.SetActive(true);
        m_reviveContainer.SetActive(true);

        m_footerCanvasGroup.DOFade(0f, 0.5f);

        // Refreshes the heart row, whose health was set in open.
        m_heartContainer.updateHealth();

        // Every eye dissipates toward the revive container's anchored position.
        for (int i = 0; i < m_eyeContainer.childCount; i++)
        {
            Transform child = m_eyeContainer.GetChild(i);
            EyeView eye = child.GetComponent<EyeView>();
            eye.dissapate(((RectTransform)m_reviveContainer.transform).anchoredPosition);
        }

        AudioController.Play("Continue");

        // The mask grows back to full size while the happy figure gets a punch scale.
        m_circleMask.DOSizeDelta(new Vector2(m_circleMaxSize, m_circleMaxSize), 1f).SetEase(Ease.OutBack);

        m_molliHappyRect.DOPunchScale(Vector2.one * 0.25f, 1f, 2);

        // The flashlight cutout reappears 0.3 s in, after the mask has started growing.
        yield return new WaitForSeconds(0.3f);
        m_flashlightCutout.SetActive(true);

        yield return new WaitForSeconds(0.7f);

        if (focus)
        {
            DOTween.To(() => focus._Size, x => focus._Size = x, 0.2f, 1f);
            DOTween.To(() => focus._Eyes, x => focus._Eyes = x, 64f, 1f).OnComplete(()=> { focus.enabled = false; });
        }
        

        yield return new WaitForSeconds(1f);

        // FINISHED is reached about 2 s after the sequence starts, and Update does nothing in it.
        m_currentState = State.FINISHED;
    }

    /// <summary>
    /// Screen phases. revive, the ad button and the coroutines set them, and Update acts only on
    /// CONTINUE and GAMEOVER.
    /// </summary>
    public enum State
    {
        INTRO,
        CONTINUE,
        GAMEOVER,
        REVIVE,
        WAIT,
        FINISHED
    }

    //-------------------------------------------------------------------------
    //Public Methods

    public bool internetConnected
    {
        // True when any network is reachable, and always when ads are removed, so a player without
        // ads can get a continue while offline.
        get { return Application.internetReachability != NetworkReachability.NotReachable || m_dataController.playerData.adsRemoved; }
    }

    /// <summary>
    /// Registers every button and purchase handler; each call must be balanced by one
    /// removeListeners call.
    /// </summary>
    public void addListeners()
    {
        m_reviveWithRewardedAdsButton.onClick.AddListener(OnReviveWithRewardedAdsButton);
        m_doubleSoulsButton.onClick.AddListener(OnDoubleSoulsButton);       
        m_moreGamesButton.onClick.AddListener(OnMoreGamesButton);
        m_exitButton.onClick.AddListener(OnExitButton);
        m_shareButton.onClick.AddListener(OnShare);
        m_skipContinueButton.onClick.AddListener(OnSkipContinueButton);
        m_experienceBar.xpInfoTogglePressedAction += OnToggleExperienceInfo;

        m_removeAdsItem.purchaseStartedHandler += OnPurchaseStarted;
        m_removeAdsItem.purchaseCompleteHandler += OnPurchaseComplete;
        m_removeAdsItem.purchaseFailureHandler += OnPurchaseFailure;
    }

    /// <summary>
    /// Undoes exactly what addListeners registered, in the same order.
    /// </summary>
    public void removeListeners()
    {
        m_reviveWithRewardedAdsButton.onClick.RemoveListener(OnReviveWithRewardedAdsButton);
        m_doubleSoulsButton.onClick.RemoveListener(OnDoubleSoulsButton);        
        m_moreGamesButton.onClick.RemoveListener(OnMoreGamesButton);
        m_exitButton.onClick.RemoveListener(OnExitButton);
        m_shareButton.onClick.RemoveListener(OnShare);
        m_skipContinueButton.onClick.RemoveListener(OnSkipContinueButton);
        m_experienceBar.xpInfoTogglePressedAction -= OnToggleExperienceInfo;

        m_removeAdsItem.purchaseStartedHandler -= OnPurchaseStarted;
        m_removeAdsItem.purchaseCompleteHandler -= OnPurchaseComplete;
        m_removeAdsItem.purchaseFailureHandler -= OnPurchaseFailure;
    }

    /// <summary>
    /// Stops the countdown audio and sets WAIT, so Update stops counting while the ad runs.
    /// revive() moves the screen on to REVIVE.
    /// </summary>
    public void OnReviveWithRewardedAdsButton()
    {
        AudioController.Stop("Molly ShakingLoop");
        AudioController.Stop("Countdown");
        m_currentState = State.WAIT;
        reviveWithRewardedAd();
    }

    public void OnDoubleSoulsButton()
    {
        doubleSouls();
    }

    public void OnMoreGamesButton()
    {
        moreGames();
    }

    public void OnLeaderBoardButton()
    {
        leaderboard();
    }

    public void OnAchivementsButton()
    {
        achievements();
    }

    public void OnRestartButton()
    {
        restart();
    }
    
    /// <summary>
    /// Exit and share are ignored until the experience bar reports finished, so taps during the
    /// level-gain animation do nothing.
    /// </summary>
    public void OnExitButton()
    {
        if(m_experienceBar.finished)
            exit();
    }

    public void OnShare()
    {
        if(m_experienceBar.finished)
            share();
    }

    /// <summary>
    /// The overlay covers the screen while the store is contacted and is hidden on either
    /// completion or failure.
    /// </summary>
    private void OnPurchaseStarted(string p_id)
    {
        showOverlay("CONNECTING TO STORE...");
    }

    private void OnPurchaseComplete(IAPProduct p_product)
    {
        hideOverlay();
    }

    private void OnPurchaseFailure(IAPProduct p_product)
    {
        hideOverlay();
    }

    /// <summary>
    /// Ends the countdown early, and is also called from introFuzz when no continue is offered. It
    /// tweens the mask to the smallest table size, enables every eye and starts the game-over
    /// coroutine. It needs the non-empty m_circleSizes filled by open.
    /// </summary>
    public void OnSkipContinueButton()
    {
        float targetCircleSize = m_circleSizes[m_circleSizes.Length - 1];
        m_circleMask.DOSizeDelta(new Vector2(targetCircleSize, targetCircleSize), 0.9f).SetEase(Ease.OutElastic);

        for (int i = 0; i < m_eyeContainer.childCount; i++)
        {
            Transform child = m_eyeContainer.GetChild(i);
            EyeView eye = child.GetComponent<EyeView>();
            eye.enable();
        }

        m_countDownLabel.gameObject.SetActive(false);
        m_currentState = State.GAMEOVER;
        AudioController.Stop("Molly ShakingLoop");
        AudioController.Stop("Countdown");
        StartCoroutine(completeToGameOverTransitionPhil());
    }

    /// <summary>
    /// Mirrors the experience bar's info toggle onto the tally popup.
    /// </summary>
    private void OnToggleExperienceInfo(bool p_value)
    {
        if(p_value)
            m_experienceInfoTallyPopup.open();
        else
            m_experienceInfoTallyPopup.close();
    }

    /// <summary>
    /// Picks a closed eye whose centre lies far enough from the mask centre to clear, on each axis,
    /// the circle radius plus that eye's half size. Example: a mask 140 wide and a 20 by 20 eye
    /// need a distance above 80. After 100 rejected picks it returns the last candidate anyway. Its
    /// only caller checks that closed eyes remain, so the result is never null.
    /// </summary>
    RectTransform getRandomClosedEye()
    {
        int maxAttempts = 100;
        int currentAttempts = 0;

        bool foundEye = false;
        Vector2 maskPos = m_circleMask.anchoredPosition;
        float circleRadius = m_circleMask.sizeDelta.x * 0.5f;
        RectTransform randomEye = null;

        while(!foundEye)
        {
            currentAttempts++;
            if(currentAttempts > maxAttempts)
            {
                break;
            }

            int randomEyeIndex = Random.Range(0, m_closedEyes.Count);
            RectTransform potenialEye = m_closedEyes[randomEyeIndex];
            randomEye = potenialEye;

            Vector2 halfSizeOfPotentialEye = potenialEye.sizeDelta * 0.5f;
            Vector2 potentialEyePos = potenialEye.anchoredPosition;

            float distanceBetweenCircleAndEye = Vector2.Distance(potentialEyePos, maskPos);

            bool goodXPosition = distanceBetweenCircleAndEye > (circleRadius + halfSizeOfPotentialEye.x);
            bool goodYPosition = distanceBetweenCircleAndEye > (circleRadius + halfSizeOfPotentialEye.y);

            foundEye = goodXPosition && goodYPosition;
        }

        return randomEye;
    }

    /// <summary>
    /// Public entry for a revive: sets REVIVE, which Update ignores, and plays the revive sequence.
    /// </summary>
    public void revive()
    {
        m_revive = true;
        m_currentState = State.REVIVE;
        StartCoroutine(continueToReviveSequence());
    }

    /// <summary>
    /// Blocks input immediately, then fades in with the given message.
    /// </summary>
    public void showOverlay(string p_message)
    {
        m_purchaseOverlay.blocksRaycasts = true;
        m_purchaseOverlay.interactable = true;
        m_purchaseOverlay.DOFade(1f, 0.5f);
        m_connectingLabel.text = p_message;
    }

    /// <summary>
    /// Input stays blocked until the 0.5 s fade-out has finished.
    /// </summary>
    public void hideOverlay()
    {
        m_purchaseOverlay.DOFade(0f, 0.5f).OnComplete(() => {
            m_purchaseOverlay.blocksRaycasts = false;
            m_purchaseOverlay.interactable = false;
        });
    }
}
