/*
 * Runs the in-game pause menu. On open it fills in the health, treasure, flashlight and charm
 * icons from the game state and player data, shows the saved body page and plays an entrance
 * animation. The action buttons get their listeners one second later. Selecting an icon or a stat
 * writes its description into one shared info label, and a pulsing bracket moves over the selected
 * icon. The last treasure or charm chosen is remembered so that a page without stats can reselect
 * it. Play, settings and exit are raised as events for outside code, and exit first asks for
 * confirmation in a popup.
 */
using UnityEngine;
using DG.Tweening;
using System;
using TMPro;
using System.Collections.Generic;
using UnityEngine.UI;
using GameDataEditor;

public class PauseScreen : CnCView
{
    [Header("Header")]
    public HeartContainer m_heartContainer;

    [Space]
    [Header("Body")]
    public TextMeshProUGUI m_infoLabel;
    public RectTransform m_treasureIconLayout;
    public RectTransform m_treasureSelectBracket;
    public RectTransform m_charmIconLayout;
    public RectTransform m_charmSelectBracket;
    public RectTransform m_header;
    public List<GameObject> m_pages;
    public Button m_nextPageButton;
    public Button m_previousPageButton;

    [Space]
    [Header("Flashlight")]
    public Image m_flashlightIcon;
    public Button m_flashlightButton;

    [Space]
    [Header("Transition")]
    public UIBackground m_background;
    public Image m_pauseHeader;
    public CanvasGroup m_bodyCanvasGroup;
    public RectTransform m_infoPanel;
    public RectTransform m_molliRect;
    public RectTransform m_rightButtonGroup;
    public RectTransform m_leftButtonGroup;

    [Space]
    [Header("Buttons")]
    public Button m_headerPlayButton;
    public Button m_playButton;
    public Button m_settingsButton;
    public Button m_dailyChallengeButton;
    public DailyChallengeButton m_dailyChallengeButtonBehaviour;
    public Button m_exitButton;

    public event System.Action playAction = () => { };
    public event System.Action settingsAction = () => { };
    public event System.Action restartAction = () => { };
    public event System.Action exitAction = () => { };

    /// <summary>
    /// Set by initFlashlightDisplay and read by initCharmDisplay and OnFlashlightSelected, so it
    /// must be filled before either of those runs.
    /// </summary>
    private FlashlightState m_currentFlashlightState;
    private GDEFlashlightData m_currentFlashlightData;

    /// <summary>
    /// The looping bracket tweens are kept so that a new selection can kill the running loop before
    /// starting another on the same bracket.
    /// </summary>
    private Tweener m_treasureBracketAnimation;
    private Tweener m_charmBracketAnimation;

    private int m_currentPage;

    /// <summary>
    /// Records the latest selection for setPage to restore. A treasure selection clears the charm,
    /// a charm selection clears the treasure, and a flashlight selection clears both.
    /// </summary>
    private UITreasureDisplay m_lastTreasureDisplay;
    private CharmView m_lastCharmView;

    public override void initialize(ApplicationController p_controller)
    {
        base.initialize(p_controller);

        m_dailyChallengeButtonBehaviour.initialize();
    }

    private void openDailyChallenges()
    {
        m_viewController.open<DailyChallengesPopup>(ViewDefinition.DAILY_CHALLENGE_POPUP);   
    }

    public override void open()
    {
        // With m_iPhoneX set, the header's top edge moves down by 20 units and the info panel is
        // shifted 20 units down with a fixed height of 82.
        if(m_iPhoneX)
        {
            m_header.offsetMax = new Vector2(m_header.offsetMax.x, -20f);
            m_infoPanel.anchoredPosition = new Vector2(0, -20f);
            m_infoPanel.sizeDelta = new Vector2(m_infoPanel.sizeDelta.x, 82f);
        }

        Player player = m_gameController.player;
        m_heartContainer.setHealth(player.health);
        m_effectsController.StopAllScreenEffects();

        initTreasureDisplay();
        // Must run before initCharmDisplay, which loops over m_currentFlashlightState.charms set
        // here.
        initFlashlightDisplay();
        initCharmDisplay();

        // Default prompt, which setPage may replace straight away when it reselects an icon or
        // stat.
        m_infoLabel.text = "<color=#8dcbe7>Select an icon to view details.";

        // Every page that holds a StatsContainer is initialized, and its stat selections are
        // routed to the info label through OnStatSelected.
        for(int i = 0; i < m_pages.Count; i++)
        {
            StatsContainer statsContainer = m_pages[i].GetComponentInChildren<StatsContainer>();
            if (statsContainer)
            {
                statsContainer.initialize();
                statsContainer.Selected += OnStatSelected;
            }

        }

        setPage();

        // Page buttons are wired on every open; any earlier wiring is removed first so each click
        // runs once.
        m_nextPageButton.onClick.RemoveListener(nextPage);
        m_previousPageButton.onClick.RemoveListener(previousPage);
        m_nextPageButton.onClick.AddListener(nextPage);
        m_previousPageButton.onClick.AddListener(previousPage);

        transitionIn();
    }

    /// <summary>
    /// Hides every page, then shows only the index saved in pauseScreenData. Next is hidden on the
    /// last page and previous on the first, so with 3 pages and index 2 only previous stays
    /// visible. This keeps nextPage and previousPage from stepping past either end.
    /// </summary>
    private void setPage()
    {
        for(int i = 0; i < m_pages.Count; i++)
        {
            m_pages[i].SetActive(false);
        }

        m_currentPage = m_dataController.playerData.pauseScreenData.currentPage;
        m_pages[m_currentPage].SetActive(true);

        if (m_currentPage >= m_pages.Count - 1)
        {
            Utils.setActive(m_nextPageButton, false);
            
        }
        else
        {
            Utils.setActive(m_nextPageButton, true);
        }

        if (m_currentPage < 1)
        {
            Utils.setActive(m_previousPageButton, false);
        }
        else
        {
            Utils.setActive(m_previousPageButton, true);
        }


        StatsContainer statsContainer = m_pages[m_currentPage].GetComponentInChildren<StatsContainer>();

        // On a page without stats, the last treasure is reselected, otherwise the last charm,
        // otherwise the flashlight. This way the bracket and label always show something.
        if (statsContainer == null)
        {
            if (m_lastTreasureDisplay)
            {
                OnTreasureSelected(m_lastTreasureDisplay);
            }
            else if (m_lastCharmView)
            {
                OnCharmSelected(m_lastCharmView);
            }
            else
            {
                OnFlashlightSelected();
            }
        }
        else
        {
            // On a stats page, that container's last stat is selected again instead.
            statsContainer.m_lastStat.select();
        }
    }

    private void nextPage()
    {
        // The index is stored in player data rather than only in m_currentPage, so reopening the
        // pause screen returns to the same page.
        m_dataController.playerData.pauseScreenData.currentPage++;

        setPage();
    }

    private void previousPage()
    {
        m_dataController.playerData.pauseScreenData.currentPage--;

        setPage();
    }

    private void OnStatSelected(StatContainer p_statContainer)
    {
        m_infoLabel.text = p_statContainer.description;
    }

    /// <summary>
    /// Detaches the action-button listeners before the base close, matching the deferred
    /// addListeners in transitionIn.
    /// </summary>
    public override void close()
    {
        removeListeners();
        base.close();
    }

    private void initTreasureDisplay()
    {
        GameState  gameState = m_gameController.gameState;

        // The treasure displays are taken as the first N children of the layout, in equip order.
        // The layout therefore needs at least as many children as there are equipped treasures.
        for(int i = 0; i < gameState.equipedTreasures.Count; i++)
        {
            UITreasureDisplay display = m_treasureIconLayout.GetChild(i).GetComponent<UITreasureDisplay>();
            display.init(gameState.equipedTreasures[i]);
            display.selectAction += OnTreasureSelected;
        }

        // The bracket stays hidden until a treasure is selected.
        m_treasureSelectBracket.gameObject.SetActive(false);
    }

    private void initCharmDisplay()
    {
        // Charm i goes to child i + 1, so child 0 of the layout is left untouched here. With two
        // charms, children 1 and 2 are filled.
        for (int i = 0; i < m_currentFlashlightState.charms.Count; i++)
        {
            CharmView charmView = m_charmIconLayout.GetChild(i + 1).GetComponent<CharmView>();
            charmView.initialize();
            charmView.setCharm(new GDECharmData(m_currentFlashlightState.charms[i]));
            charmView.selectedCharm += OnCharmSelected;
            charmView.m_icon.enabled = true;
        }

        m_charmSelectBracket.gameObject.SetActive(false);
    }

    private void initFlashlightDisplay()
    {
        GameState gameState = m_gameController.gameState;
        m_currentFlashlightData = new GDEFlashlightData(gameState.equipedFlashlight);
        // The player's stored state is looked up by the equipped flashlight's key; it supplies the
        // charms and the upgrade level used later.
        m_currentFlashlightState = m_dataController.playerData.getFlashlightState(m_currentFlashlightData.Key);

        m_flashlightIcon.sprite = Utils.ToSprite(string.Format("{0}-icon", m_currentFlashlightData.spritePath));
        // Each call adds another OnFlashlightSelected listener to this button.
        m_flashlightButton.onClick.AddListener(OnFlashlightSelected);
    }

    /// <summary>
    /// The molli rect and both button groups are each pushed off screen by their own size, then
    /// tweened back to their saved layout position over 1s. The body fades in from 0.8s, and the
    /// info panel stays hidden until its 0.8s-delayed grow starts from a height of 20.
    /// </summary>
    private void transitionIn()
    {
        m_background.fade(0, 1, 1f);

        // molli
        Vector2 tempMolliPosition = m_molliRect.anchoredPosition;
        m_molliRect.anchoredPosition = new Vector2(tempMolliPosition.x, -m_molliRect.sizeDelta.y);
        m_molliRect.DOAnchorPos(tempMolliPosition, 1).SetEase(Ease.OutBack);

        Vector2 tempRightButtonPosition = m_rightButtonGroup.anchoredPosition;
        m_rightButtonGroup.anchoredPosition = new Vector2(m_rightButtonGroup.sizeDelta.x, tempRightButtonPosition.y);
        m_rightButtonGroup.DOAnchorPos(tempRightButtonPosition, 1).SetEase(Ease.OutBack);

        Vector2 tempLeftButtonPosition = m_leftButtonGroup.anchoredPosition;
        m_leftButtonGroup.anchoredPosition = new Vector2(-m_leftButtonGroup.sizeDelta.x, tempLeftButtonPosition.y);
        m_leftButtonGroup.DOAnchorPos(tempLeftButtonPosition, 1).SetEase(Ease.OutBack);

        m_bodyCanvasGroup.alpha = 0;
        m_bodyCanvasGroup.DOFade(1, 0.5f).SetDelay(0.8f);


        m_infoPanel.gameObject.SetActive(false);
        Vector2 tempInfoPanelSize = m_infoPanel.sizeDelta;
        m_infoPanel.sizeDelta = new Vector2(m_infoPanel.sizeDelta.x, 20);
        m_infoPanel.DOSizeDelta(tempInfoPanelSize, 1).SetEase(Ease.OutBounce).SetDelay(0.8f).OnStart(() => m_infoPanel.gameObject.SetActive(true));

        // Action buttons are only wired once the 1s entrance has played, so clicks during the
        // animation do nothing.
        DOVirtual.DelayedCall(1, addListeners);
    }

    /// <summary>
    /// Kill(true) completes the old loop before the bracket is reset to 26x26. The new tween then
    /// yoyos between 26 and 22 every 0.25s with no end.
    /// </summary>
    private void animateTreasureBracket()
    {
        if (m_treasureBracketAnimation != null && m_treasureBracketAnimation.IsActive())
        {
            m_treasureBracketAnimation.Kill(true);
        }

        m_treasureSelectBracket.sizeDelta = new Vector2(26, 26);
        m_treasureBracketAnimation = m_treasureSelectBracket.DOSizeDelta(new Vector2(22, 22), 0.25f).SetLoops(-1, LoopType.Yoyo);
    }

    private void animateCharmBracket()
    {
        if (m_charmBracketAnimation != null && m_charmBracketAnimation.IsActive())
        {
            m_charmBracketAnimation.Kill(true);
        }

        m_charmSelectBracket.sizeDelta = new Vector2(26, 26);
        m_charmBracketAnimation = m_charmSelectBracket.DOSizeDelta(new Vector2(22, 22), 0.25f).SetLoops(-1, LoopType.Yoyo);
    }



    /// <summary>
    /// Mirrors transitionIn with InBack easing back to the off-screen positions. Listeners are
    /// removed first, and base.close is deferred 1.1s so the 1s tweens finish before the view
    /// closes.
    /// </summary>
    private void transitionOut()
    {
        removeListeners();
        m_background.fade(1, 0, 1f);

        Vector2 tempMolliPosition = new Vector2(m_molliRect.anchoredPosition.x, -m_molliRect.sizeDelta.y);
        m_molliRect.DOAnchorPos(tempMolliPosition, 1).SetEase(Ease.InBack);

        Vector2 tempRightButtonPosition = new Vector2(m_rightButtonGroup.sizeDelta.x, m_rightButtonGroup.anchoredPosition.y);
        m_rightButtonGroup.DOAnchorPos(tempRightButtonPosition, 1).SetEase(Ease.InBack);

        Vector2 tempLeftButtonPosition = new Vector2(-m_leftButtonGroup.sizeDelta.x, m_leftButtonGroup.anchoredPosition.y);
        m_leftButtonGroup.DOAnchorPos(tempLeftButtonPosition, 1).SetEase(Ease.InBack);

        m_bodyCanvasGroup.DOFade(0, 0.5f);

        DOVirtual.DelayedCall(1.1f, base.close);
    }

    /// <summary>
    /// Shows the treasure bracket, hides the charm bracket and remembers this display for setPage.
    /// </summary>
    private void OnTreasureSelected(UITreasureDisplay p_display)
    {
        m_lastCharmView = null;
        m_lastTreasureDisplay = p_display;

        m_treasureSelectBracket.gameObject.SetActive(true);
        m_charmSelectBracket.gameObject.SetActive(false);

        animateTreasureBracket();

        // The description comes from the treasure's data record, looked up by the display's key.
        GDETreasureData treasureData = new GDETreasureData(p_display.Key);
        m_infoLabel.text = treasureData.description;

        RectTransform treasureDisplayRectTransform = p_display.transform as RectTransform;
        Vector2 localPosition = treasureDisplayRectTransform.anchoredPosition;

        // The display's anchoredPosition is copied directly, so the bracket lines up only if it
        // shares the icons' coordinate space.
        m_treasureSelectBracket.anchoredPosition = localPosition;
    }

    private void OnCharmSelected(CharmView p_charmView)
    {
        m_lastCharmView = p_charmView;
        m_lastTreasureDisplay = null;

        m_treasureSelectBracket.gameObject.SetActive(false);
        m_charmSelectBracket.gameObject.SetActive(true);

        animateCharmBracket();

        m_infoLabel.text = p_charmView.charmState.getFormattedDescription();

        Vector2 localPosition = p_charmView.rect.anchoredPosition;

        m_charmSelectBracket.anchoredPosition = localPosition;
    }

    /// <summary>
    /// The flashlight uses the charm bracket rather than the treasure one. Its text is the upgrade
    /// description for the flashlight's current level.
    /// </summary>
    private void OnFlashlightSelected()
    {
        m_lastCharmView = null;
        m_lastTreasureDisplay = null;

        m_treasureSelectBracket.gameObject.SetActive(false);
        m_charmSelectBracket.gameObject.SetActive(true);

        animateCharmBracket();

        m_infoLabel.text = FlashlightUtils.getFlashlightUpgrade(m_currentFlashlightState.id, m_currentFlashlightState.level).description;

        Vector2 localPosition = Utils.getRect(m_flashlightButton).anchoredPosition;

        m_charmSelectBracket.anchoredPosition = localPosition;
    }

    /// <summary>
    /// Paired with removeListeners, and both must list the same five handlers. Otherwise a later
    /// open would stack a second handler on a button.
    /// </summary>
    private void addListeners()
    {
        m_headerPlayButton.onClick.AddListener(OnPlayButton);
        m_playButton.onClick.AddListener(OnPlayButton);
        m_settingsButton.onClick.AddListener(OnSettingsButton);
        m_dailyChallengeButton.onClick.AddListener(openDailyChallenges);
        m_exitButton.onClick.AddListener(OnExitButton);
    }

    private void removeListeners()
    {
        m_headerPlayButton.onClick.RemoveListener(OnPlayButton);
        m_playButton.onClick.RemoveListener(OnPlayButton);
        m_settingsButton.onClick.RemoveListener(OnSettingsButton);
        m_dailyChallengeButton.onClick.RemoveListener(openDailyChallenges);
        m_exitButton.onClick.RemoveListener(OnExitButton);
    }

    private void OnPlayButton()
    {
        playAction();
    }

    private void OnSettingsButton()
    {
        settingsAction();
    }

    private void OnRestartButton()
    {
        restartAction();
    }

    /// <summary>
    /// Opens a confirmation popup showing the souls and ectoplasm collected so far. exitAction is
    /// raised only if the player presses continue.
    /// </summary>
    private void OnExitButton()
    {
        GenericPopupChoice choicePopup = m_viewController.open<GenericPopupChoice>(ViewDefinition.GENERIC_POPUP_CHOICE);
        choicePopup.setPopupInfo("EXIT TO MAIN MENU", string.Format("GO BACK TO THE MAIN MENU?\nYOU'LL EARN <color=#8dcbe7>{0} SOULS</color> AND <color=#99ffa6>{1} ECTOPLASM</color> BUT NO XP.", m_gameController.gameState.totalSoulsCollected, m_gameController.gameState.totalEctoplasmCollected), false);
        choicePopup.continueAction += OnPopupPressedContinue;
    }

    private void OnPopupPressedContinue()
    {
        exitAction();
    }
}
