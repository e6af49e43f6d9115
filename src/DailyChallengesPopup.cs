/*
 * Shows the player's daily challenges and a loot box that unlocks once every challenge is claimed.
 * open repairs the challenge list when it holds fewer than three entries, binds each
 * DailyChallengeView to the challenge at the same index, subscribes the reroll and claim handlers,
 * slides the panel up from below the screen, and calls refresh. Claiming marks the challenge as
 * claimed, pays souls and ectoplasm, plays the counter reward flows, and refreshes the remaining
 * count and the loot box state. Opening the box runs a coroutine that saves it as claimed, picks a
 * random charm and swaps the challenge layout for the reward view; collecting the reward restores
 * the layout behind a white screen fade.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengesPopup : CnCView
{
  /// <summary>
  /// The {0} placeholder receives an "HH:mm" string, and the rich-text colour tag wraps only the
  /// prefix.
  /// </summary>
  public const string TIME_REMAINING_FORMAT = "<color=#EEE287FF>TIME REMAINING:</color> {0}";

  public event Action closeAction = delegate { };

  public CanvasGroup m_background;
  public RectTransform m_popupContainer;
  public Button m_exitButton;

  public TextMeshProUGUI m_timeRemainingLabel;
  public TextMeshProUGUI m_challengesRemainingLabel;

  public DailyChallengeLootBox m_lootBox;

  public RerollChallengePopup m_rerollPopup;

  public CanvasGroup m_challengeViewLayout;
  public CanvasGroup m_rewardView;
  public CharmRewardPopup m_charmRewardView;
  public Button m_exitCharmRewardButton;
  public LootBoxRewardView m_lootBoxRewardView;

  public List<DailyChallengeView> m_dailyChallengeViews;

  Vector2 m_popupOriginPosition;

  float m_updateTimeRemainingDelay;
  /// <summary>
  /// The timer starts equal to the delay, so the first Update fills the label at once; after that
  /// it refreshes every 60 seconds.
  /// </summary>
  float m_updateTimeRemainingTimer;

  Vector2 m_lootboxViewOrigin;

  public override void open()
  {
    PlayerData playerData = m_dataController.playerData;

    // Safety net
    if (m_dataController.playerData.dailyChallengeData.currentChallenges.Count < 3)
    {
      m_dailyChallengeController.reloadDailyChallenges();

      m_dataController.playerData.dailyChallengeData.lastLoadedDailyChallenge = DateTime.Today.Ticks;

      m_dataController.save();
    }

    m_lootBox.initialize();
    m_lootBox.setToLocked();
    m_lootBox.openAction += OnOpenLootBox;

    // This position is recorded so that closeCharmRewardView can put the box back after the reward
    // coroutine moves it.
    m_lootboxViewOrigin = m_lootBox.rect.anchoredPosition;

    m_rerollPopup.initialize();
    m_rerollPopup.gameObject.SetActive(false);

    m_rewardView.alpha = 0f;
    m_rewardView.blocksRaycasts = false;
    m_rewardView.interactable = false;

    m_charmRewardView.initialize();



    for (int i = 0; i < m_dailyChallengeViews.Count; ++i)
    {
      m_dailyChallengeViews[i].initialize();
      // This assumes currentChallenges has at least as many entries as there are views.
      m_dailyChallengeViews[i].setDailyChallenge(playerData.dailyChallengeData.currentChallenges[i]);
      m_dailyChallengeViews[i].rerollAction += OnRerollActivate;
      m_dailyChallengeViews[i].claimAction += OnClaim;
    }

    m_lootBoxRewardView.initialize();

    m_updateTimeRemainingDelay = 60f;
    m_updateTimeRemainingTimer = m_updateTimeRemainingDelay;

    m_popupOriginPosition = m_popupContainer.anchoredPosition;
    // The panel starts one target-screen height below its laid-out position and slides up to it in
    // 0.5 s.
    m_popupContainer.anchoredPosition = new Vector2(0f, -m_viewController.targetScreenSize.y);
    m_popupContainer.DOAnchorPos(m_popupOriginPosition, 0.5f);

    m_background.alpha = 0f;
    m_background.DOFade(1f, 0.25f);

    refresh(true);

    m_exitButton.onClick.AddListener(OnExit);
  }

  public override void close()
  {
    // Whichever of the pause screen or main menu exists rechecks finished challenges, so its
    // button reflects claims made here.
    PauseScreen pauseView = m_viewController.getView<PauseScreen>(ViewDefinition.PAUSE_SCREEN);
    if (pauseView)
      pauseView.m_dailyChallengeButtonBehaviour.checkForFinishedChallenges();

    MainMenuScreen mainMenuView = m_viewController.getView<MainMenuScreen>(ViewDefinition.MAIN_MENU);
    if (mainMenuView)
      mainMenuView.flashlightScreen.m_dailyChallengeButton.checkForFinishedChallenges();

    m_exitButton.onClick.RemoveListener(OnExit);

    m_popupContainer.DOAnchorPos(new Vector2(0f, -m_viewController.targetScreenSize.y), 0.75f).SetEase(Ease.InQuad);

    // base.close runs only after the 0.75 s fade completes.
    m_background.DOFade(0f, 0.75f).OnComplete(() =>
    {
      base.close();
    });
  }

  public void Update()
  {
    m_updateTimeRemainingTimer += Time.deltaTime;

    if (m_updateTimeRemainingTimer >= m_updateTimeRemainingDelay)
    {
      m_updateTimeRemainingTimer = 0f;

      PlayerData playerData = m_dataController.playerData;
      var yesterday = DateTime.Now.AddDays(-1);
      var tomorrow = DateTime.Today;
      // (Now − 1 day) up to today's midnight equals the time left until the next midnight. At
      // 18:30 this gives 5h30m, shown as "05:30".
      var timeDiff = tomorrow - yesterday;
      m_timeRemainingLabel.text = string.Format(TIME_REMAINING_FORMAT, new DateTime(timeDiff.Ticks).ToString("HH:mm"));
    }

    if (backButtonPressed)
    {
      OnExit();
    }
  }

  /// <summary>
  /// When p_init is true, each view is also initialized and the reroll and claim handlers are
  /// added; when false, the views are only rebound to the current challenges. The box then returns
  /// to locked before refresh.
  /// </summary>
  public void reload(bool p_init)
  {
    PlayerData playerData = m_dataController.playerData;
    for (int i = 0; i < m_dailyChallengeViews.Count; ++i)
    {
      if (p_init)
      {
        m_dailyChallengeViews[i].initialize();
        m_dailyChallengeViews[i].rerollAction += OnRerollActivate;
        m_dailyChallengeViews[i].claimAction += OnClaim;
      }

      m_dailyChallengeViews[i].setDailyChallenge(playerData.dailyChallengeData.currentChallenges[i]);
    }

    m_lootBox.setToLocked();

    refresh(true);
  }

  /// <summary>
  /// Counts unclaimed challenges for the label. The loot box state changes only when that count is
  /// zero: a claimed box shows as claimed; otherwise it unlocks instantly if p_initialize is true,
  /// or with an animation after a live claim.
  /// </summary>
  public void refresh(bool p_initialize)
  {
    PlayerData playerData = m_dataController.playerData;

    int challengedNotClaimed = 0;
    for (int i = 0; i < playerData.dailyChallengeData.currentChallenges.Count; ++i)
    {
      if (!playerData.dailyChallengeData.currentChallenges[i].claimed)
      {
        challengedNotClaimed++;
      }
    }

    m_challengesRemainingLabel.text = string.Format("{0} CHALLENGES REMAINING", challengedNotClaimed);

    if (challengedNotClaimed <= 0)
    {
      if (playerData.dailyChallengeData.lootBox.claimed)
      {
        m_lootBox.setToClaimed();
      }
      else
      {
        if (p_initialize)
          m_lootBox.setToUnlocked();
        else
          m_lootBox.animateUnlock();
      }
    }
  }

  void OnExit()
  {
    closeAction();

    // closeAction fires before the view controller is asked to close this popup.
    m_viewController.close(ViewDefinition.DAILY_CHALLENGE_POPUP);
  }

  void OnRerollActivate(DailyChallengeView p_challengeView)
  {
    m_rerollPopup.setChallengeToReroll(p_challengeView);
    m_rerollPopup.open(true);
  }

  void OnClaim(DailyChallengeView p_challengeView)
  {
    AudioController.Play("UI-ClaimReward");

    // The flag is set before the rewards are paid, so the refresh below already counts this
    // challenge as claimed.
    p_challengeView.challenge.claimed = true;
    p_challengeView.refresh();

    int soulsGranted = p_challengeView.challenge.getSoulReward();
    int ectoplasmGranted = p_challengeView.challenge.getEctoplasmReward();

    PlayerData playerData = m_dataController.playerData;

    m_economyController.giveSoulCurrency(soulsGranted, "daily_challenge_reward");
    m_economyController.giveEcoplasmCurrency(ectoplasmGranted, "daily_challenge_reward");

    // Both counters are looked up in the scene on each claim.
    SoulCounterView soulCounter = FindObjectOfType<SoulCounterView>();
    EctoplasmCounterView ectoCounter = FindObjectOfType<EctoplasmCounterView>();

    // The reward flows start from the prize labels of the view's second container and use the
    // balances read after the grants.
    soulCounter.createRewardFlow(soulsGranted, playerData.souls, p_challengeView.m_challengeViewContainers[1].m_soulPrizeAmount.rectTransform, true);
    ectoCounter.createRewardFlow(ectoplasmGranted, playerData.ectoplasm, p_challengeView.m_challengeViewContainers[1].m_ectoplasmAmount.rectTransform, true);

    refresh(false);

    m_notificationController.setupNotifications();
  }


  void OnOpenLootBox()
  {
    StartCoroutine(openLootBoxAnimation());
  }

  void OnExitCharmReward()
  {
    // Unsubscribing first means the collect handler runs once for each box opening.
    m_lootBoxRewardView.collectAction -= OnExitCharmReward;

    StartCoroutine(closeCharmRewardView());
  }

  IEnumerator openLootBoxAnimation()
  {
    // The exit button stays hidden until closeCharmRewardView shows it again.
    m_exitButton.gameObject.SetActive(false);

    PlayerData playerData = m_dataController.playerData;
    // The claim is saved before the charm is chosen or any animation plays.
    playerData.dailyChallengeData.lootBox.claimed = true;
    m_dataController.save();

    GameDataEditor.GDECharmData charmDataPair = PlayerCharmData.getRandomCharm();
    CharmState charmState = playerData.charmData.getCharmState(charmDataPair.Key);

    m_lootBoxRewardView.setupCharmReward(charmState);

    m_challengeViewLayout.blocksRaycasts = false;
    m_challengeViewLayout.interactable = false;
    m_challengeViewLayout.DOFade(0f, 0.5f);

    // The sequence is: fade out the layout (0.5 s), move the box to (0, −13.5) (0.5 s), then show
    // the reward view and listen for collect.
    yield return new WaitForSeconds(0.5f);

    var moveAmount = new Vector2(0f, -13.5f);
    m_lootBox.rect.DOAnchorPos(moveAmount, 0.5f);

    yield return new WaitForSeconds(0.5f);

    m_lootBoxRewardView.collectAction += OnExitCharmReward;

    CanvasGroup lootBoxCanvasGroup = m_lootBoxRewardView.GetComponent<CanvasGroup>();
    lootBoxCanvasGroup.alpha = 1f;
    lootBoxCanvasGroup.interactable = true;
    lootBoxCanvasGroup.blocksRaycasts = true;
  }

  IEnumerator closeCharmRewardView()
  {
    // A white fade to full over 0.5 s covers the reset of the layout, the box position and the
    // reward view, then fades back out.
    m_effectsController.ScreenFade(Color.white, 1f, 0.5f);

    yield return new WaitForSeconds(0.5f);

    m_exitButton.gameObject.SetActive(true);

    CanvasGroup lootBoxCanvasGroup = m_lootBoxRewardView.GetComponent<CanvasGroup>();
    lootBoxCanvasGroup.alpha = 0f;
    lootBoxCanvasGroup.interactable = false;
    lootBoxCanvasGroup.blocksRaycasts = false;

    m_lootBox.rect.anchoredPosition = m_lootboxViewOrigin;
    m_lootBox.setToClaimed();

    m_challengeViewLayout.alpha = 1f;
    m_challengeViewLayout.blocksRaycasts = true;
    m_challengeViewLayout.interactable = true;
    m_lootBox.setLoopBoxGroupAlpha(1f);

    m_rewardView.alpha = 0f;
    m_rewardView.blocksRaycasts = false;
    m_rewardView.interactable = false;

    refresh(false);

    m_effectsController.ScreenFade(Color.white, 0f, 0.5f);
  }
}
