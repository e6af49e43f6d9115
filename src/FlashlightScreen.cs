/*
 * Runs the flashlight selection menu. It builds one page per active flashlight, tracks which page
 * is showing, and turns button presses into events that other code handles, such as starting a
 * run, opening the store or settings, or going back. open() picks at most one startup popup,
 * resets state and starts waitToCreateTabs. That coroutine creates the pages, gives each one the
 * screen's shared widgets, and only then adds the button listeners and sets m_initialized. Update
 * polls the tab view every frame for page changes, the back button and the sale countdown. The
 * purchase and upgrade handlers change player data directly and then spend the currency through
 * the economy controller.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using EasyMobile;
using MaterialUI;
using TMPro;

public class FlashlightScreen : CnCView
{
    /// <summary>
    /// Each event starts with an empty delegate, so raising it with no subscribers does nothing
    /// instead of throwing.
    /// </summary>
    public event Action playPressedAction = delegate { };
    public event Action hardModePressedAction = delegate { };
    public event Action bossRushAction = delegate { };
    public event Action singleRoomAction = delegate { };
    public event Action singleBossAction = delegate { };
    public event Action storePressedAction = delegate { };
    public event Action purchaseFlashlightAction = delegate { };
    public event Action backPressedAction = delegate { };
    public event Action sharePressedAction = delegate { };
    public event Action settingsPressedAction = delegate { };

    [SerializeField]
    TabView m_tabView;

    [SerializeField]
    protected FlashlightPageTabs m_flashlightTabs;
    [SerializeField]
    protected RectTransform m_flashlightPagePrefab;

    [SerializeField]
    protected Button m_dailyChallengesButton;
    [SerializeField]
    protected Button m_settingsButton;
    [SerializeField]
    protected Button m_nextButton;
    [SerializeField]
    protected Button m_previousButton;

    [SerializeField]
    protected CharmMenu m_charmMenu;

    public TutorialContainer m_tutorialContainer;

    [Header("Sale Promo")]
    public Button m_promoButton;
    public RectTransform m_promoContainer;
    public TextMeshProUGUI m_promoTimeLeft;

    [Header("Flashlight Page Components")]

    public TextMeshProUGUI m_flashlightCost;
    public TextMeshProUGUI m_upgradePrice;
    public TextMeshProUGUI m_flashlightInfoFlavorText;
    public TextMeshProUGUI m_flashlightUpgradeHeader;
    public Toggle m_infoToggle;
    public FlashlightInfoWindow m_flashlightInfoWindow;
    public GameObject m_lockedContainer;
    public Button m_flashlightPreviewExitButton;
    public Button m_flashlightUpgradeActivateButton;
    public Button m_flashlightUpgradeConfirmButton;
    public Button m_flashlightPurchaseButton;
    public GameObject m_maxedOutContainer;
    public GameObject m_flashlightTvContainer;
    public FlashlightTv m_flashlightTv;
    public GameObject m_flashlightTvBackground;
    public GameObject m_upgradeFlashlightTvBackground;
    public FlashlightSign m_flashlightSign;
    public EquipCharmSlotContainer m_charmContainer;
    public GameObject m_lockedFlashlightConditionContainer;
    public TextMeshProUGUI m_lockedFlashlightConditionLabel;
    public GameObject m_purchasePendingContainer;
    public Button m_playButton;
    public Button m_bossRushButton;
    public Button m_singleRoomButton;
    public Button m_singleBossButton;
    public Button m_hardModeButton;
    public DownPressToggle m_hardModeToggle;
    public Button m_cycleGameModeRight;
    public Button m_cycleGameModeLeft;
    public Button m_buyButton;
    public DailyChallengeButton m_dailyChallengeButton;

    //cached objects
    MainMenuHud m_mainMenuHud;

    //variables
    bool m_initialized;

    /// <summary>
    /// These popup references are kept so TurnOnTvCamera can unsubscribe from their close events
    /// after they fire.
    /// </summary>
    DailyChallengesPopup m_dailyChallengesPopup;
    CurrencyConversionPopup m_currencyConversionPopup;

    //selected page
    int m_currentPage;

    /// <summary>
    /// Set in Update whenever the selected tab changes, so it stays null until the first Update
    /// after waitToCreateTabs finishes. refresh and the info and upgrade handlers read it.
    /// </summary>
    FlashlightPage m_currentFlashlight;
    /// <summary>
    /// Holds the punch-scale tween on the visible mode button, so setupGameModeButtons can stop it
    /// before starting another one.
    /// </summary>
    Tweener m_switchModesButtonAnimation;

    public FlashlightPage currentFlashlight
    {
        get
        {
            return m_currentFlashlight;
        }
    }

    public MainMenuHud mainMenuHud
    {
        get
        {
            return m_mainMenuHud;
        }
    }

    public override void open()
    {
        // When m_iPhoneX is set, the screen's top edge is moved 14 units down.
        if (m_iPhoneX)
        {
            RectTransform rect = this.transform as RectTransform;
            rect.offsetMax = new Vector2(rect.offsetMax.x, -14);
        }

        // The controllers are looked up on the first open only.
        if (m_controller == null)
        {
            initialize(ApplicationController.Instance);
        }

        // Startup popups wait until the charm tutorial is done. At most one opens per call, in
        // this priority: what's new, login bonus, account sign-up prompt, sale promotion.
        if (m_dataController.playerData.tutorialData.tutorialCharmFinished)
        {
            if (!m_dataController.playerData.whatsNewData.shown1)
            {
                m_viewController.open<WhatsNewPopup>(ViewDefinition.WHATS_NEW_SCREEN);
                // The flag is set as soon as the popup opens, so the what's new screen shows only
                // once.
                m_dataController.playerData.whatsNewData.shown1 = true;
            }
            else
            {
                LoginBonusController loginBonusController = m_controller.getController<LoginBonusController>();
                loginBonusController.checkForLoginRewards();

                if (loginBonusController.showLoginRewards)
                {
                    m_viewController.open<LoginBonusPopup>(ViewDefinition.LOGIN_BONUS_POPUP);
                }
                else if (!m_dataController.IsCloudSaveSetup() && !m_dataController.playerData.solvavanAccountData.promptedForSolvavanAccount && Application.internetReachability != NetworkReachability.NotReachable)
                {
                    // The flag is set before opening, so the sign-up prompt is offered once even
                    // if the player dismisses it.
                    m_dataController.playerData.solvavanAccountData.promptedForSolvavanAccount = true;
                    m_viewController.open<SolvavanAccountSignUpPopup>(ViewDefinition.VALROVEL_ACCOUNT_SIGN_UP);
                }
                else if (Application.internetReachability != NetworkReachability.NotReachable)
                {
                    LaunchSaleData launchSaleData = m_dataController.playerData.launchSaleData;

                    // timeLeft holds an end time in DateTime ticks (100 ns units), so subtracting
                    // now gives the time remaining. Once it reaches zero the sale is disabled for
                    // good.
                    if (launchSaleData.timeLeft - DateTime.Now.Ticks <= 0)
                    {
                        launchSaleData.disabled = true;
                    }

                    // The sale popup needs at least 4 completed runs, plus a sale that is neither
                    // purchased nor disabled. An open that takes this branch but only counts down
                    // disableCount shows neither the popup nor the sticker.
                    if (m_dataController.playerData.totalRunsCompleted >= 4 && launchSaleData.purchased == false && launchSaleData.disabled == false)
                    {
                        // disableCount spaces the popups out. The first eligible open shows it and
                        // sets the count to 3. The next three opens count it down 3→2, 2→1, 1→0.
                        // The fifth open sees 0 and shows it again.
                        if (launchSaleData.disableCount > 0)
                        {
                            launchSaleData.disableCount--;
                        }
                        else
                        {
                            launchSaleData.disableCount = 3;

                            // The popup opens after a one-second delay, with the sticker slid away
                            // first. Its close event calls OnClosePromotionPopup, which brings the
                            // sticker back.
                            DOVirtual.DelayedCall(1, delegate
                            {
                                hidePromoSticker();
                                SalePromotion salePopup = m_viewController.open<SalePromotion>(ViewDefinition.SALE_PROMOTION);
                                salePopup.closeAction += OnClosePromotionPopup;
                            });
                        }
                    }
                    else if (launchSaleData.disabled == false)
                    {
                        showPromoSticker();
                    }
                    else
                    {
                        m_promoContainer.gameObject.SetActive(false);
                    }
                }
            }
        }

        // This check runs outside the popup chain. CanRequestRating decides whether a rating
        // prompt may be shown at this moment.
        if (m_dataController.playerData.totalRunsCompleted >= 4 && StoreReview.CanRequestRating())
        {
            StoreReview.RequestRating();
        }

        m_dailyChallengeButton.initialize();

        m_flashlightInfoWindow.initialize();
        // When the info window exits, refresh resets the toggle, the preview exit button and the
        // TV.
        m_flashlightInfoWindow.Exit += refresh;

        // -1 matches no tab index, so the first Update after initialization treats the current tab
        // as newly selected and runs the selection logic.
        m_currentPage = -1;

        // Bobs the sign 2 units up and back each second, looping forever.
        m_flashlightSign.GetComponent<RectTransform>().DOAnchorPos(m_flashlightSign.GetComponent<RectTransform>().anchoredPosition + Vector2.up * 2, 1).SetLoops(-1, LoopType.Yoyo);

        m_flashlightTabs.init();
        m_charmMenu.initialize();
        m_flashlightTv.initialize();
        m_mainMenuHud = m_viewController.open<MainMenuHud>(ViewDefinition.MAIN_MENU_HUD);
        m_flashlightTvContainer.SetActive(false);

        // Deletes the pages left from a previous open, walking from the last child to the first,
        // so reopening the screen doesn't duplicate them.
        for (int i = m_tabView.pagesContainer.childCount - 1; i >= 0; i--)
        {
            Destroy(m_tabView.pagesContainer.GetChild(i).gameObject);
        }

        StartCoroutine(waitToCreateTabs());
    }

    IEnumerator waitToCreateTabs()
    {
        // Unity destroys objects at the end of the frame. Waiting here lets the pages removed in
        // open() disappear before new ones are added to the same container.
        yield return new WaitForEndOfFrame();

        List<GameDataEditor.GDEFlashlightData> flashlights = GameDataEditor.GDEDataManager.GetAllItems<GameDataEditor.GDEFlashlightData>();
        // Sorting by unlock level sets the tab order. Inactive flashlights are skipped below, so a
        // tab index counts only active flashlights, and the saved currentPage refers to this
        // order.
        flashlights = flashlights.OrderBy(x => PlayerUtils.getFlashlightUnlockLevel(x.Key)).ToList();

        for (int i = 0; i < flashlights.Count; i++)
        {
            if (flashlights[i].active)
            {
                RectTransform flashlightPage = Instantiate(m_flashlightPagePrefab);
                flashlightPage.SetParent(m_tabView.pagesContainer, false);
                flashlightPage.anchoredPosition = Vector2.zero;
                flashlightPage.localPosition = Vector3.zero;
                FlashlightPage lightPage = flashlightPage.GetComponent<FlashlightPage>();

                lightPage.initialize();
                // Every page receives the same shared widgets rather than copies of its own.
                // Whichever page is selected draws into them, which is why Update calls
                // OnTabSelected on each page change.
                lightPage.m_flashlightScreen = this;
                lightPage.m_flashlightCost = m_flashlightCost;
                lightPage.m_upgradeContainer = m_flashlightUpgradeActivateButton;
                lightPage.m_upgradeConfirmContainer = m_flashlightUpgradeConfirmButton;
                lightPage.m_purchaseContainer = m_flashlightPurchaseButton;
                lightPage.m_lockedContainer = m_lockedContainer;
                lightPage.m_maxedOutContainer = m_maxedOutContainer;
                lightPage.m_flashlightTvContainer = m_flashlightTvContainer;
                lightPage.m_flashlightTv = m_flashlightTv;
                lightPage.m_upgradeFlashlightTvBackground = m_upgradeFlashlightTvBackground;
                lightPage.m_flashlightSign = m_flashlightSign;
                lightPage.m_charmContainer = m_charmContainer;
                lightPage.m_lockedFlashlightConditionContainer = m_lockedFlashlightConditionContainer;
                lightPage.m_lockedFlashlightConditionLabel = m_lockedFlashlightConditionLabel;
                lightPage.m_purchasePendingContainer = m_purchasePendingContainer;
                lightPage.m_playButton = m_playButton;
                lightPage.m_hardModeButton = m_hardModeButton;
                lightPage.m_bossRushButton = m_bossRushButton;
                lightPage.m_singleRoomButton = m_singleRoomButton;
                lightPage.m_singleBossButton = m_singleBossButton;
                lightPage.m_cycleGameModeLeft = m_cycleGameModeLeft;
                lightPage.m_cycleGameModeRight = m_cycleGameModeRight;
                lightPage.m_buyButton = m_buyButton;

                lightPage.setFlashlight(flashlights[i]);

                // Tabs are created in the same loop and order as the pages, which keeps
                // selectTab(m_currentPage) in Update pointing at the matching tab.
                m_flashlightTabs.createTab(flashlights[i].Key);
            }
        }

        // One more frame end passes before the tab view is reset, so the pages created above have
        // been through a frame when resetTabs runs.
        yield return new WaitForEndOfFrame();

        m_tabView.resetTabs();

        // Restores the page saved by Update without animation. The page-change block in Update
        // then runs for it because m_currentPage is still -1.
        m_tabView.SetPage(m_dataController.playerData.flashlightScreenData.currentPage, false);
        // Listeners are added only now, so the buttons do nothing until the pages exist.
        // m_initialized is set last so Update never reads an empty page list.
        addListeners();
        m_initialized = true;

        if (!m_dataController.playerData.tutorialData.tutorialCharmFinished)
        {
            m_tutorialContainer.initialize();
            m_tutorialContainer.startTutorial();
        }

        if (m_dataController.playerData.solvavanAccountData.developer)
        {
            m_cycleGameModeLeft.gameObject.SetActive(false);
            m_cycleGameModeRight.gameObject.SetActive(false);
        }
    }

    public override void close()
    {
        // Removes exactly the handlers addListeners adds, so the next open, which adds them again,
        // doesn't stack duplicate calls.
        removeListeners();
    }

    void Update()
    {
        if (!m_initialized)
        {
            return;
        }

        // The tab view is polled rather than subscribed to. Any page change, whether from a swipe,
        // the arrows or the restored page, runs this block once.
        if (m_currentPage != m_tabView.currentPage)
        {
            m_currentPage = m_tabView.currentPage;

            TabPage tabPage = m_tabView.pages[m_currentPage];
            FlashlightPage flashPage = tabPage.GetComponent<FlashlightPage>();
            flashPage.OnTabSelected();

            m_flashlightTabs.selectTab(m_currentPage);

            m_currentFlashlight = flashPage;
            // The selected flashlight key and page index are saved to player data, and the next
            // open restores the page from them.
            m_dataController.playerData.currentFlashlight = m_currentFlashlight.getFlashlightKey();
            m_dataController.playerData.flashlightScreenData.currentPage = m_currentPage;
            m_mainMenuHud.refresh();

            refreshArrowButtons(m_currentPage);

            AudioController.Play("CycleFlashlights");
        }

        // Back presses are ignored until the tutorial is finished and while the settings or daily
        // challenges view is open.
        if (backButtonPressed && m_dataController.playerData.tutorialData.tutorialCharmFinished && m_viewController.getView<SettingsScreen>(ViewDefinition.SETTINGS) == null && m_viewController.getView<DailyChallengesPopup>(ViewDefinition.DAILY_CHALLENGE_POPUP) == null)
        {
            // A back press with the charm menu open only closes it, by turning off its equip
            // toggle. The screen is left only when the menu is already closed.
            if (m_charmMenu.m_equippedCharmContainer.charmMenuOpen)
            {
                m_charmMenu.m_equippedCharmContainer.m_equipToggle.isOn = false;
            }
            else
            {
                // Clearing m_initialized stops Update from handling more back presses or page
                // changes after the back event is raised.
                m_initialized = false;
                OnBackPressed();
            }
        }

        // The countdown runs only while the sticker is interactable. showPromoSticker and
        // hidePromoSticker switch that flag.
        if (m_promoButton.interactable)
        {
            LaunchSaleData launchSaleData = m_dataController.playerData.launchSaleData;

            // The promo button is hidden whenever the device has no network connection.
            if (Utils.isActive(m_promoButton) && Application.internetReachability == NetworkReachability.NotReachable)
            {
                Utils.setActive(m_promoButton, false);
            }

            if (launchSaleData.purchased == false && launchSaleData.disabled == false)
            {
                // Example: 93,784 seconds left formats as "26:03:04". Whole hours come from
                // TotalHours cast to int, so a time over a day still shows as hours.
                long time = launchSaleData.timeLeft - DateTime.Now.Ticks;

                if (time > 0)
                {
                    TimeSpan timeSpan = new TimeSpan(time);
                    m_promoTimeLeft.text = string.Format("{0}:{1}:{2}",
                        ((int)timeSpan.TotalHours).ToString("D2"),
                        timeSpan.Minutes.ToString("D2"),
                        timeSpan.Seconds.ToString("D2"));
                }
                else
                {
                    // If the sale runs out while the screen is open, it is disabled and the sale
                    // promotion view is closed.
                    launchSaleData.disabled = true;
                    m_viewController.close(ViewDefinition.SALE_PROMOTION);
                }
            }
            else if (Utils.isActive(m_promoButton))
            {
                Utils.setActive(m_promoButton, false);
            }
        }
    }

    void addListeners()
    {
        m_playButton.onClick.AddListener(OnPlayPressed);
        m_hardModeButton.onClick.AddListener(OnHardModePressed);
        m_bossRushButton.onClick.AddListener(OnBossRushPressed);
        m_singleRoomButton.onClick.AddListener(OnSingleRoomPressed);
        m_singleBossButton.onClick.AddListener(OnSingleBossPressed);
        m_cycleGameModeRight.onClick.AddListener(OnCycleGameModeRight);
        m_cycleGameModeLeft.onClick.AddListener(OnCycleGameModeLeft);

        m_dailyChallengesButton.onClick.AddListener(OnDailyChallengesButton);
        m_settingsButton.onClick.AddListener(OnSettingsPressed);
        m_nextButton.onClick.AddListener(OnNextButton);
        m_previousButton.onClick.AddListener(OnPreviousButton);

        m_promoButton.onClick.AddListener(OnPromoSticker);

        m_infoToggle.onValueChanged.AddListener(OnFlashlightInfo);
        m_flashlightPreviewExitButton.onClick.AddListener(OnFlashlightPreviewExit);

        m_flashlightUpgradeActivateButton.onClick.AddListener(OnFlashlightUpgradeActivatePressed);
        m_flashlightUpgradeConfirmButton.onClick.AddListener(OnFlashlightUpgradeConfirmPressed);
        m_flashlightPurchaseButton.onClick.AddListener(OnPurchaseFlashlightPressed);

        m_hardModeToggle.addOnClickAction(OnToggleHardMode);
    }

    void removeListeners()
    {
        m_playButton.onClick.RemoveListener(OnPlayPressed);
        m_hardModeButton.onClick.RemoveListener(OnHardModePressed);
        m_bossRushButton.onClick.RemoveListener(OnBossRushPressed);
        m_singleRoomButton.onClick.RemoveListener(OnSingleRoomPressed);
        m_singleBossButton.onClick.RemoveListener(OnSingleBossPressed);
        m_cycleGameModeRight.onClick.RemoveListener(OnCycleGameModeRight);
        m_cycleGameModeLeft.onClick.RemoveListener(OnCycleGameModeLeft);

        m_dailyChallengesButton.onClick.RemoveListener(OnDailyChallengesButton);
        m_settingsButton.onClick.RemoveListener(OnSettingsPressed);
        m_nextButton.onClick.RemoveListener(OnNextButton);
        m_previousButton.onClick.RemoveListener(OnPreviousButton);

        m_promoButton.onClick.RemoveListener(OnPromoSticker);

        m_infoToggle.onValueChanged.RemoveListener(OnFlashlightInfo);
        m_flashlightPreviewExitButton.onClick.RemoveListener(OnFlashlightPreviewExit);

        m_flashlightUpgradeActivateButton.onClick.RemoveListener(OnFlashlightUpgradeActivatePressed);
        m_flashlightUpgradeConfirmButton.onClick.RemoveListener(OnFlashlightUpgradeConfirmPressed);
        m_flashlightPurchaseButton.onClick.RemoveListener(OnPurchaseFlashlightPressed);

        m_hardModeToggle.removeOnClickAction(OnToggleHardMode);
    }

    /// <summary>
    /// The toggle maps hard mode to game mode 1 and normal to mode 0.
    /// </summary>
    void OnToggleHardMode(bool p_hardMode)
    {
        m_dataController.playerData.flashlightScreenData.currentGameMode = p_hardMode ? 1 : 0;

        setupGameModeButtons();
    }

    /// <summary>
    /// Neither arrow clamps the value. setupGameModeButtons hides the right arrow at mode 4 and the
    /// left at mode 0, which keeps the arrows within 0–4.
    /// </summary>
    void OnCycleGameModeRight()
    {
        m_dataController.playerData.flashlightScreenData.currentGameMode++;

        setupGameModeButtons();
    }

    void OnCycleGameModeLeft()
    {
        m_dataController.playerData.flashlightScreenData.currentGameMode--;

        setupGameModeButtons();
    }

    /// <summary>
    /// Maps the mode number to one start button: 0 play, 1 hard mode, 2 boss rush, 3 single room, 4
    /// single boss. All five are hidden first, so any other value leaves none visible.
    /// </summary>
    void setupGameModeButtons()
    {
        if (m_dataController.playerData.solvavanAccountData.developer)
        {
            // Only accounts with the developer flag get the mode arrows here. Everyone else
            // changes mode only through the hard mode toggle.
            m_cycleGameModeRight.gameObject.SetActive(m_dataController.playerData.flashlightScreenData.currentGameMode < 4);
            m_cycleGameModeLeft.gameObject.SetActive(m_dataController.playerData.flashlightScreenData.currentGameMode > 0);
        }
        else
        {
            m_cycleGameModeRight.gameObject.SetActive(false);
            m_cycleGameModeLeft.gameObject.SetActive(false);
        }

        m_playButton.gameObject.SetActive(false);
        m_hardModeButton.gameObject.SetActive(false);
        m_bossRushButton.gameObject.SetActive(false);
        m_singleBossButton.gameObject.SetActive(false);
        m_singleRoomButton.gameObject.SetActive(false);

        // Stops the previous punch before a new one starts, so two tweens never run on one button.
        TweenUtility.kill(m_switchModesButtonAnimation, true);

        if (m_dataController.playerData.flashlightScreenData.currentGameMode == 0)
        {
            m_playButton.gameObject.SetActive(true);
            // Punches the width by 0.25 over 0.5 s with vibrato 10. Only modes 0 and 1 get this
            // animation.
            m_switchModesButtonAnimation = Utils.getRect(m_playButton).DOPunchScale(Vector2.right * 0.25f, 0.5f, 10);
        }
        else if (m_dataController.playerData.flashlightScreenData.currentGameMode == 1)
        {
            m_hardModeButton.gameObject.SetActive(true);
            m_switchModesButtonAnimation = Utils.getRect(m_hardModeButton).DOPunchScale(Vector2.right * 0.25f, 0.5f, 10);
        }
        else if (m_dataController.playerData.flashlightScreenData.currentGameMode == 2)
        {
            m_bossRushButton.gameObject.SetActive(true);
        }
        else if (m_dataController.playerData.flashlightScreenData.currentGameMode == 3)
        {
            m_singleRoomButton.gameObject.SetActive(true);
        }
        else if (m_dataController.playerData.flashlightScreenData.currentGameMode == 4)
        {
            m_singleBossButton.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// If the equipped charms are overloaded, the container shakes and the run doesn't start.
    /// Otherwise the TV preview player is disabled before the event is raised. The other four start
    /// handlers follow the same pattern.
    /// </summary>
    void OnPlayPressed()
    {
        if (m_charmMenu.m_equippedCharmContainer.charmsOverloaded)
        {
            m_charmMenu.m_equippedCharmContainer.doPunchPosition();
        }
        else
        {
            m_flashlightTv.setPlayerEnabled(false);
            playPressedAction();
        }
    }

    void OnHardModePressed()
    {
        if (m_charmMenu.m_equippedCharmContainer.charmsOverloaded)
        {
            m_charmMenu.m_equippedCharmContainer.doPunchPosition();
        }
        else
        {
            m_flashlightTv.setPlayerEnabled(false);
            hardModePressedAction();
        }
    }

    void OnBossRushPressed()
    {
        if (m_charmMenu.m_equippedCharmContainer.charmsOverloaded)
        {
            m_charmMenu.m_equippedCharmContainer.doPunchPosition();
        }
        else
        {
            m_flashlightTv.setPlayerEnabled(false);
            bossRushAction();
        }
    }

    void OnSingleRoomPressed()
    {
        if (m_charmMenu.m_equippedCharmContainer.charmsOverloaded)
        {
            m_charmMenu.m_equippedCharmContainer.doPunchPosition();
        }
        else
        {
            m_flashlightTv.setPlayerEnabled(false);
            singleRoomAction();
        }
    }

    void OnSingleBossPressed()
    {
        if (m_charmMenu.m_equippedCharmContainer.charmsOverloaded)
        {
            m_charmMenu.m_equippedCharmContainer.doPunchPosition();
        }
        else
        {
            m_flashlightTv.setPlayerEnabled(false);
            singleBossAction();
        }
    }

    /// <summary>
    /// Example with five pages (indices 0–4): page 4 hides next, page 0 hides previous, and pages
    /// 1–3 show both arrows.
    /// </summary>
    void refreshArrowButtons(int currentPage)
    {
        if (currentPage >= m_tabView.pages.Length - 1)
        {
            m_nextButton.gameObject.SetActive(false);
        }
        else
        {
            m_nextButton.gameObject.SetActive(true);
        }

        if (currentPage <= 0)
        {
            m_previousButton.gameObject.SetActive(false);
        }
        else
        {
            m_previousButton.gameObject.SetActive(true);
        }
    }

    public void OnStorePressed()
    {
        // Closes any open preview before the store event is raised.
        refresh();
        storePressedAction();
    }

    void OnBackPressed()
    {
        backPressedAction();
    }

    void OnSettingsPressed()
    {
        refresh();
        settingsPressedAction();
    }

    void OnNextButton()
    {
        // m_currentPage only changes on the next Update after SetPage, so the target index is
        // passed to refreshArrowButtons directly.
        m_tabView.SetPage(m_currentPage + 1, true);
        refreshArrowButtons(m_currentPage + 1);
    }
    
    void OnPreviousButton()
    {
        m_tabView.SetPage(m_currentPage - 1, true);
        refreshArrowButtons(m_currentPage - 1);
    }
    
    /// <summary>
    /// Returns the shared widgets to the idle state and lets the current page redraw. If the info
    /// toggle was on, setting it off also runs OnFlashlightInfo(false) through its listener.
    /// </summary>
    public void refresh()
    {
        m_infoToggle.isOn = false;
        m_flashlightPreviewExitButton.gameObject.SetActive(false);
        m_flashlightTvContainer.SetActive(false);

        m_currentFlashlight.refresh();
    }

    void OnPurchaseFlashlightPressed()
    {
        DataController dataController = m_controller.getController<DataController>();
        PlayerData playerData = dataController.playerData;

        GameDataEditor.GDEFlashlightData flashlightData = m_currentFlashlight.flashlightData;
        
        // A cost equal to the soul balance is allowed. If the player has too few souls, the store
        // opens instead.
        if (flashlightData.cost <= playerData.souls)
        {
            int cost = flashlightData.cost;
            FlashlightState flashlightState = playerData.getFlashlightState(flashlightData.Key);
            // The flashlight is marked purchased in player data first. OnTabSelected then redraws
            // the page from the updated state, and the economy controller deducts the souls last.
            flashlightState.purchased = true;

            TabPage tabPage = m_tabView.pages[m_currentPage];
            FlashlightPage flashPage = tabPage.GetComponent<FlashlightPage>();
            flashPage.OnTabSelected();

            m_dailyChallengeController.OnPurchaseFlashlight();
            m_achievementsController.OnPurchaseFlashlight();
            
            m_economyController.purchaseUsingSouls(cost, "flashlight", flashlightData.Key);
        }
        else
        {
            OnStorePressed();
        }
    }
    
    /// <summary>
    /// On shows the current level in the TV with the normal background and the info window. Off
    /// hides them both.
    /// </summary>
    void OnFlashlightInfo(bool p_isOn)
    {
        if (p_isOn)
        {
            m_flashlightPreviewExitButton.gameObject.SetActive(true);

            m_upgradeFlashlightTvBackground.SetActive(false);
            m_flashlightTvBackground.SetActive(true);

            m_flashlightTvContainer.SetActive(true);
            m_flashlightTv.setFlashlight(m_currentFlashlight.flashlightData, m_currentFlashlight.flashlightState.level);
            m_flashlightInfoFlavorText.text = string.Format("{0} TYPE", m_currentFlashlight.flashlightData.flashlightType);
            m_flashlightInfoWindow.setInfo(m_currentFlashlight.flashlightState.id, m_currentFlashlight.flashlightState.level);
        }
        else
        {
            m_flashlightPreviewExitButton.gameObject.SetActive(false);
            m_flashlightTvContainer.SetActive(false);
            m_flashlightInfoWindow.hide();
        }

        // This runs for both toggle states. The upgrade button appears when the flashlight is
        // unlocked and level ≤ upgrades; with upgrades = 3, levels up to 3 show it. The confirm
        // button is always hidden, so each toggle change restarts the upgrade flow.
        if (m_currentFlashlight.flashlightState.locked == false && m_currentFlashlight.flashlightState.level <= m_currentFlashlight.flashlightState.upgrades)
        {
            m_flashlightUpgradeActivateButton.gameObject.SetActive(true);
        }

        m_flashlightUpgradeConfirmButton.gameObject.SetActive(false);
    }

    void OnFlashlightUpgradeActivatePressed()
    {
        m_flashlightPreviewExitButton.gameObject.SetActive(true);

        m_upgradeFlashlightTvBackground.SetActive(true);
        m_flashlightTvBackground.SetActive(false);

        m_flashlightTvContainer.SetActive(true);
        // Previews level + 1 with the upgrade background, header and price, then swaps the
        // activate button for the confirm button.
        m_flashlightTv.setFlashlight(m_currentFlashlight.flashlightData, m_currentFlashlight.flashlightState.level + 1);
        GameDataEditor.GDEFlashlightUpgradesData upgrade = FlashlightUtils.getFlashlightUpgrade(m_currentFlashlight.flashlightData.Key, m_currentFlashlight.flashlightState.level + 1);
        m_flashlightUpgradeHeader.text = string.Format("LEVEL {0} UPGRADE", m_currentFlashlight.flashlightState.level + 1);
        // N0 adds group separators and no decimals, so 12500 becomes "12,500" in an English
        // culture.
        m_upgradePrice.text = m_currentFlashlight.flashlightState.getUpgradePrice().ToString("N0");

        m_flashlightUpgradeActivateButton.gameObject.SetActive(false);
        m_flashlightUpgradeConfirmButton.gameObject.SetActive(true);

        m_flashlightInfoWindow.setUpgradeInfo(m_currentFlashlight.flashlightState.id, m_currentFlashlight.flashlightState.level + 1);
    }

    void OnFlashlightUpgradeConfirmPressed()
    {
        GameDataEditor.GDEFlashlightUpgradesData upgrade = FlashlightUtils.getFlashlightUpgrade(m_currentFlashlight.flashlightData.Key, m_currentFlashlight.flashlightState.level + 1);

        // The ectoplasm balance is compared with the upgrade price, and an exact match is enough.
        if (m_dataController.playerData.ectoplasm >= m_currentFlashlight.flashlightState.getUpgradePrice())
        {
            // The price is read before the level goes up, so the amount charged is taken before
            // the state changes.
            int cost = m_currentFlashlight.flashlightState.getUpgradePrice();
            FlashlightState flashlightState = m_dataController.playerData.getFlashlightState(m_currentFlashlight.flashlightData.Key);
            flashlightState.level++;

            m_currentFlashlight.refresh();

            if (m_infoToggle.isOn)
            {
                m_upgradeFlashlightTvBackground.SetActive(false);
                m_flashlightTvBackground.SetActive(true);
                m_flashlightInfoWindow.setInfo(m_currentFlashlight.flashlightState.id, m_currentFlashlight.flashlightState.level);

                if (m_currentFlashlight.flashlightState.level <= m_currentFlashlight.flashlightState.upgrades)
                {
                    m_flashlightUpgradeActivateButton.gameObject.SetActive(true);
                }
                
                m_flashlightUpgradeConfirmButton.gameObject.SetActive(false);
            }
            else
            {
                // Turning the toggle on runs OnFlashlightInfo(true) through its listener, which
                // draws the new level and decides whether to show the upgrade button.
                m_infoToggle.isOn = true;
            }

            m_dailyChallengeController.OnUpgradeFlashlight();
            m_achievementsController.OnUpgradedFlashlight(m_currentFlashlight.flashlightData);
            
            m_economyController.purchaseUsingEctoplasm(cost, "flashlight_upgrade", m_currentFlashlight.flashlightData.Key);
        }
        else
        {
            // Example: a price of 500 with 320 held asks the popup for 180. The TV player stays
            // off until the popup closes and TurnOnTvCamera turns it back on.
            m_flashlightTv.setPlayerEnabled(false);
            m_currencyConversionPopup = m_viewController.open<CurrencyConversionPopup>(ViewDefinition.CURRENCY_CONVERSION_POPUP);
            
            m_currencyConversionPopup.setEcoplasmNeeded(m_currentFlashlight.flashlightState.getUpgradePrice() - m_dataController.playerData.ectoplasm);
            m_currencyConversionPopup.closeAction += TurnOnTvCamera;
        }
    }

    public void OnDailyChallengesButton()
    {
        // The TV preview player is paused while the popup is open. TurnOnTvCamera restores it when
        // the popup closes.
        m_flashlightTv.setPlayerEnabled(false);

        m_dailyChallengesPopup = m_viewController.open<DailyChallengesPopup>(ViewDefinition.DAILY_CHALLENGE_POPUP);
        m_dailyChallengesPopup.closeAction += TurnOnTvCamera;
    }
    
    void OnFlashlightPreviewExit()
    {
        m_flashlightInfoWindow.hide();
        refresh();
    }

    void TurnOnTvCamera()
    {
        // Unsubscribes from whichever popups are still referenced (a destroyed Unity object tests
        // as false), so the handler runs once per close. Then the daily challenge button is
        // refreshed and the TV is restored after 0.5 s.
        if (m_currencyConversionPopup)
        {
            m_currencyConversionPopup.closeAction -= TurnOnTvCamera;
        }
        if (m_dailyChallengesPopup)
        {
            m_dailyChallengesPopup.closeAction -= TurnOnTvCamera;
        }

        m_dailyChallengeButton.initialize();

        StartCoroutine(turnTVOnAfterDelay(0.5f));
    }
    
    void OnClosePromotionPopup()
    {
        LaunchSaleData launchSaleData = m_dataController.playerData.launchSaleData;

        // The sticker comes back after the popup closes, unless the sale was bought or disabled in
        // the meantime.
        if (launchSaleData.purchased == false && launchSaleData.disabled == false)
        {
            showPromoSticker();
        }
    }

    void OnPromoSticker()
    {
        hidePromoSticker();
        SalePromotion salePopup = m_viewController.open<SalePromotion>(ViewDefinition.SALE_PROMOTION);
        salePopup.closeAction += OnClosePromotionPopup;
    }
    
    void showPromoSticker()
    {
        // Setting interactable lets Update resume the countdown. The sticker starts one width off
        // to the left and slides to x = 0 over 1 s with an overshoot.
        m_promoButton.interactable = true;

        m_promoContainer.anchoredPosition = new Vector2(-m_promoContainer.sizeDelta.x, m_promoContainer.anchoredPosition.y);
        m_promoContainer.DOAnchorPosX(0, 1f).SetEase(Ease.OutBack);
    }

    void hidePromoSticker()
    {
        // Stops the countdown in Update and slides the sticker back off to the left by its own
        // width.
        m_promoButton.interactable = false;

        float x = -m_promoContainer.sizeDelta.x;

        m_promoContainer.DOAnchorPosX(x, 1).SetEase(Ease.InBack);
    }

    IEnumerator turnTVOnAfterDelay(float p_delay)
    {
        // The half-second wait before re-enabling the TV player starts when TurnOnTvCamera runs.
        yield return new WaitForSeconds(p_delay);

        m_flashlightTv.setPlayerEnabled(true);
    }
}
