/*
 * In-game heads-up display. initialize adapts the layout for iPhone X, fetches the game and state
 * controllers, resets the child widgets and wires the pause button. Room entry, ghost kills,
 * treasure pedestals, the star notification and the ghost gift each update their own widget
 * through public calls, while Update swaps the chain gauge for the boss health bar during
 * GAME_BOSS_INCOMING. Pausing comes from the pause button, the back button or focus loss;
 * unpausing closes the pause screen and moves to GAME_COUNT_DOWN after half a second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GameDataEditor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameHud : View {
    public CanvasGroup m_canvas;
    public RectTransform m_header;
    public HeartContainer m_heartContainer;
    public RectTransform m_gameCounterView, m_playerCounterView;
    public RectTransform m_ghostCountDown;
    public Slider m_ghostCountDownSlider;
    public TextMeshProUGUI m_ghostCountDownLabel;

    public BossHealthView m_bossHealthView;
    public ChainGauge m_chainGauge;
    public TreasureDescriptionView m_treasureDescriptionView;

    public Button m_pauseButton;
    public TextMeshProUGUI m_timerLabel;
    public BannerContainer m_bannerContainer;
    public DailyChallengeNotification m_dailyChallengeNotification;
    public RectTransform m_pausePlayRect;
    public Image m_pausePlayIcon;
    public Sprite m_pauseIcon, m_playIcon;

    public RectTransform m_starNotification;
    public RectTransform m_effectsContainer;
    public RectTransform m_starEffectIcon;
    public RectTransform m_ghostGiftIcon;

    public event Action pauseAction = delegate { };
    public event Action unpauseAction = delegate { };

    /// <summary>
    /// Anchored x of the pause/play button as read in initialize; every pause or unpause slide
    /// returns the button to this x.
    /// </summary>
    private float m_originPausePlayX;
    private Sequence m_pausePlayInOut;
    private Vector2 m_ghostCountDownOutPos;
    /// <summary>
    /// Records whether the ghost countdown is faded in, so a fade starts only when that changes.
    /// </summary>
    private bool m_isGhostCountDownIn;

    protected GameController m_gameController;

    public TreasureDescriptionView treasureDescriptionView {
        get { return m_treasureDescriptionView; }
    }
    
    public HeartContainer heartContainer {
        get { return m_heartContainer; }
    }

    public float alpha {
        get { return m_canvas.alpha;}
        set { m_canvas.alpha = value; }
    }

    public bool interactable {
        get { return m_canvas.interactable; }
        set { m_canvas.interactable = value; }
    }
    
    public override void initialize(ApplicationController p_controller) {
        base.initialize(p_controller);

        // On iPhone X the HUD's top edge is moved down 14 units and the header height is set to
        // 62.
        if (m_iPhoneX) {
            var rect = transform as RectTransform;
            rect.offsetMax = new Vector2(rect.offsetMax.x, -14f);
            m_header.sizeDelta = new Vector2(m_header.sizeDelta.x,                     62f);
        }

        m_gameController = m_controller.getController<GameController>();
        m_stateController = m_controller.getController<StateController>();

        m_pauseButton.onClick.AddListener(OnPauseButton);

        m_chainGauge.gameObject.SetActive(true);
        m_bossHealthView.gameObject.SetActive(false);
        m_isGhostCountDownIn = false;

        m_starNotification.gameObject.SetActive(false);

        m_dailyChallengeNotification.initialize();

        // Must be read before any pause animation moves the button, or a mid-slide position would
        // become the resting position.
        m_originPausePlayX = m_pausePlayRect.anchoredPosition.x;

        var ghostCountDownCanvas = m_ghostCountDown.GetComponent<CanvasGroup>();
        ghostCountDownCanvas.alpha = 0f;
        
        m_playerCounterView.setActive(false);
        
        m_chainGauge.initialize();
        m_bannerContainer.initialize();
        m_bossHealthView.initialize();
        
        // Clears gameState.hasGhostGift as well as hiding the icon, so a freshly initialized HUD
        // starts without a gift.
        removeGhostGift();
    }

    public void OnEnterRoom() {
        var roomId = m_gameController.gameState.currentRoom;
        var roomData = new GDERoomData(roomId);

        // Treasure rooms disable the chain gauge; every other room lets it react to the new room.
        if (roomId.Equals(GDEItemKeys.Room_TreasureRoom)) {
            m_chainGauge.disable();
        } else {
            m_chainGauge.OnEnterRoom();
        }

        var player = m_gameController.player;
        m_heartContainer.setHealth(player.health);

        m_treasureDescriptionView.gameObject.SetActive(false);
        m_bossHealthView.gameObject.SetActive(false);

        // The treasure and boss views are hidden on every room change before the room banner
        // plays.
        m_bannerContainer.playBannerIn(roomData);
    }

    /// <summary>
    /// Shows the remaining ghosts, clamped at 0, and fills the slider with kills. Example: 3 of 5
    /// killed shows "x2" with the slider at 3/5. At 5 of 5 the label reads "x0" and the countdown
    /// fades out if it was in.
    /// </summary>
    public void setGhostCountDown(int p_killed, int p_total) {
        var count = p_total - p_killed;
        if (count < 0) { count = 0; };
        
        m_ghostCountDownLabel.text = $"x{count}";
        m_ghostCountDownSlider.maxValue = p_total;
        m_ghostCountDownSlider.value = p_killed;

        // Fades in only while ghosts remain and the countdown is not already in.
        if (p_killed < p_total && m_isGhostCountDownIn == false) {
            addGhostCountDown();
        }

        if (count <= 0 && m_isGhostCountDownIn) {
            removeGhostCountDown();
        }
    }

    public void addGhostCountDown() {
        var ghostCountDownCanvas = m_ghostCountDown.GetComponent<CanvasGroup>();
        ghostCountDownCanvas.DOFade(1f, 1f);
        m_isGhostCountDownIn = true;
    }

    public void removeGhostCountDown() {
        var ghostCountDownCanvas = m_ghostCountDown.GetComponent<CanvasGroup>();
        ghostCountDownCanvas.DOFade(0f, 1f);
        m_isGhostCountDownIn = false;
    }

    public void showPlayerCurrency() {
        m_playerCounterView.setActive(true);
    }

    public void hideRealCurrency() {
        m_playerCounterView.setActive(false);
    }

    /// <summary>
    /// A null pedestal hides the description view; otherwise the view shows that pedestal's
    /// treasure.
    /// </summary>
    public void setTreasurePedastal(TreasurePedastal p_pedastal) {
        if (p_pedastal == null) {
            m_treasureDescriptionView.gameObject.SetActive(false);
        } else {
            m_treasureDescriptionView.gameObject.SetActive(true);
            m_treasureDescriptionView.setTreasure(p_pedastal.treasure.treasure);
        }
    }

    public void animateHealthRevive() {
        var player = m_gameController.player;
        m_heartContainer.updateHealth();
    }
    
    private void Update() {
        // The active chain gauge works as a one-time flag: once it is hidden here, later frames in
        // this state skip the block. The boss health view is initialized, but it is shown and
        // filled only when the boss does not fill its bar manually.
        if (m_stateController.currentState == StateDefinition.GAME_BOSS_INCOMING) {
            if (m_chainGauge.gameObject.activeSelf) {
                // The cast requires the current room to be a NormalRoom while in this state.
                var room = (NormalRoom) m_gameController.currentRoom;
                m_bossHealthView.init(room.boss);

                if (!room.boss.healthBarFilledManual) {
                    m_bossHealthView.gameObject.SetActive(true);
                    m_bossHealthView.animateFill();
                }
                m_chainGauge.gameObject.SetActive(false);                
            }
        }

        if (backButtonPressed) {
            // The back button toggles pause only when getView yields no live choice popup, since
            // that popup handles the back button itself.
            if (m_viewController.getView<GenericPopupChoice>(ViewDefinition.GENERIC_POPUP_CHOICE) == false) {
                OnPauseButton();
            }
        }
    }

    public void turnOnStarNotification() {
        // A copy of the star icon flies from the daily challenge star to the notification over 1s,
        // then is destroyed and the notification is shown. SetParent with false keeps local
        // values, so the world position is set after parenting.
        var starEffect = Instantiate(m_starEffectIcon);
        starEffect.SetParent(m_effectsContainer, false);
        starEffect.position = m_dailyChallengeNotification.m_starIcon.position;
        starEffect.DOMove(m_starNotification.position, 1f).OnComplete(() => {
            Destroy(starEffect.gameObject);
            m_starNotification.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// Sets the game state flag and shows the icon with a punch; removeGhostGift undoes both.
    /// </summary>
    public void giveGhostGift() {
        m_gameController.gameState.hasGhostGift = true;
        m_ghostGiftIcon.setActive(true);
        m_ghostGiftIcon.DOPunchScale(Vector3.one, 0.25f);
    }

    public void removeGhostGift() {
        m_gameController.gameState.hasGhostGift = false;
        m_ghostGiftIcon.setActive(false);
    }

    public void updateBossHealth() {
        m_bossHealthView.animateFill();
    }

    public override void close() {
        // Removes the listener added in initialize.
        m_pauseButton.onClick.RemoveListener(OnPauseButton);

        base.close();
    }

    private void OnPauseButton() {
        // Toggles by state. In GAME_UPDATE it raises pauseAction and shows the play icon. In
        // GAME_PAUSE it restores the pause icon, closes the pause screen and starts waitTilClose.
        // Any other state ignores the press, and unpauseAction is raised only through
        // DoUnpauseAction.
        if (m_stateController.currentState == StateDefinition.GAME_UPDATE) {
            pauseAction.Invoke();
            OnPause();
        } else if (m_stateController.currentState == StateDefinition.GAME_PAUSE) {
            OnUnpause();
            m_viewController.close(ViewDefinition.PAUSE_SCREEN);
            StartCoroutine(waitTilClose());
        }
    }

    public void DoUnpauseAction() {
        unpauseAction.Invoke();
    }
    
    private IEnumerator waitTilClose() {
        // The delay lets the pause screen close before the countdown state begins; that state
        // returns to GAME_UPDATE after three seconds.
        yield return new WaitForSeconds(0.5f);
        m_stateController.changeState(StateDefinition.GAME_COUNT_DOWN);
    }

    public void OnPause() {
        // Kill(true) completes the running slide, so the button is back at its origin with its
        // icon set before the new sequence starts.
        if (m_pausePlayInOut != null && m_pausePlayInOut.IsActive()) {
            m_pausePlayInOut.Kill(true);
        }

        m_starNotification.gameObject.SetActive(false);
        
        m_pausePlayInOut = DOTween.Sequence();
        // Slides out to an x equal to the button's width, swaps the icon while out, then eases
        // back to the origin x, for 1.5s in all.
        m_pausePlayInOut.Append(m_pausePlayRect.DOAnchorPosX(m_pausePlayRect.sizeDelta.x, 0.5f).SetEase(Ease.InBack));
        m_pausePlayInOut.AppendCallback(() => { m_pausePlayIcon.sprite = m_playIcon; });
        m_pausePlayInOut.Append(m_pausePlayRect.DOAnchorPosX(m_originPausePlayX, 1f).SetEase(Ease.OutBack));
    }

    public void OnUnpause() {
        if (m_pausePlayInOut != null && m_pausePlayInOut.IsActive()) {
            m_pausePlayInOut.Kill(true);
        }
        
        m_pausePlayInOut = DOTween.Sequence();
        m_pausePlayInOut.Append(m_pausePlayRect.DOAnchorPosX(m_pausePlayRect.sizeDelta.x, 0.5f).SetEase(Ease.InBack));
        m_pausePlayInOut.AppendCallback(() => { m_pausePlayIcon.sprite = m_pauseIcon; });
        m_pausePlayInOut.Append(m_pausePlayRect.DOAnchorPosX(m_originPausePlayX, 1f).SetEase(Ease.OutBack));
    }

    private void OnApplicationFocus(bool hasFocus) {
        // Losing focus during gameplay pauses the game; losing focus in any other state does
        // nothing.
        if (!hasFocus) {
            if (m_stateController.currentState == StateDefinition.GAME_UPDATE) {
                OnPauseButton();
            }
        }
    }
}
