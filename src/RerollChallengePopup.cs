/*
 * Confirmation popup that either rerolls one daily challenge or, when no challenge view is set,
 * reloads all of them for a flat 2,500 souls. Call setChallengeToReroll before open to choose the
 * mode; open slides the panel up, sets the title and refreshes the cost display. Rerolls beyond a
 * challenge's free count cost souls or, while ads are still on and the network is reachable, a
 * rewarded ad. Every reroll goes through the daily challenge controller, and the challenge view
 * then animates the replacement.
 */
using UnityEngine;
using UnityEngine.UI;
using EasyMobile;
using static EasyMobile.Advertising;
using DG.Tweening;
using TMPro;
using System;

public class RerollChallengePopup : ViewComponent
{
    public const string REROLL_CHALLENGE = "Reroll the selected challenge for a new one?";
    public const string REROLL_ALL = "Reload daily challenges early?";

    public TextMeshProUGUI m_title;
    public CanvasGroup m_backgroundCanvas;
    public TextMeshProUGUI m_soulCostLabel;
    public GameObject m_soulIcon;
    public RectTransform m_rerollPopup;
    public Button m_rerollButton;
    public Button m_rerollAdsButton;
    public Button m_rerollCancelButton;

    public DailyChallengesPopup m_dailyChallengePopup;

    /// <summary>
    /// Null puts the popup in reload-all mode.
    /// </summary>
    protected DailyChallengeView m_dailyChallengeView;

    public event Action rerollAction = delegate { };
    public event Action rerollCancelAction = delegate { };

    public void setChallengeToReroll(DailyChallengeView p_dailyChallengeView)
	{
        m_dailyChallengeView = p_dailyChallengeView;
	}

    public void open(bool p_rerollDailyChallenge = true)
	{
        if(m_dailyChallengeView)
		{
            m_dailyChallengeView.setupReroll();
            m_title.text = REROLL_CHALLENGE;
        }
		else
		{
            m_title.text = REROLL_ALL;
        }

        gameObject.SetActive(true);

        m_backgroundCanvas.alpha = 0;

        m_backgroundCanvas.DOFade(1, 0.25f);

        // All listeners are cleared and only added back once the slide-in finishes, so taps during
        // the animation do nothing.
        m_rerollButton.onClick.RemoveAllListeners();
        m_rerollAdsButton.onClick.RemoveAllListeners();
        m_rerollCancelButton.onClick.RemoveAllListeners();

        // The panel starts one panel height below its rest position and slides up to zero over a
        // quarter second.
        m_rerollPopup.anchoredPosition = new Vector2(0, -(m_rerollPopup.sizeDelta.y));

        m_rerollPopup.DOAnchorPos(Vector2.zero, 0.25f).OnComplete(() =>
        {
            m_rerollButton.onClick.AddListener(OnRerollButton);
            m_rerollAdsButton.onClick.AddListener(OnRerollAdsButton);
            m_rerollCancelButton.onClick.AddListener(OnCancelRerollButton);
        });

        // The list popup is looked up on every open, because reload-all calls its reload.
        m_dailyChallengePopup = m_viewController.getView<DailyChallengesPopup>(ViewDefinition.DAILY_CHALLENGE_POPUP);

        refresh();
    }

    public void close()
	{
        if(m_dailyChallengeView)
		{
            m_dailyChallengeView.refresh();
		}

        m_rerollButton.onClick.RemoveListener(OnRerollButton);
        m_rerollAdsButton.onClick.RemoveListener(OnRerollAdsButton);
        m_rerollCancelButton.onClick.RemoveListener(OnCancelRerollButton);

        m_backgroundCanvas.DOFade(0, 0.25f);

        m_rerollPopup.DOAnchorPos(new Vector2(0, -(m_rerollPopup.sizeDelta.y)), 0.25f).OnComplete(() =>
        {
            if(m_dailyChallengeView)
			{
                m_dailyChallengeView.canvas.sortingOrder = DailyChallengeView.SORTING_ORDER_DEFAULT;
            }

            gameObject.SetActive(false);
        });
    }

    private void refresh()
	{
        if(m_dailyChallengeView)
		{
            // With ads on, a challenge already rerolled once has rerollTimes 1, which is at least
            // 1, so its soul cost is shown.
            int numOfFreeRerollsForSouls = m_dataController.playerData.adsRemoved ? 3 : 1;

            if (m_dailyChallengeView.challenge.rerollTimes >= numOfFreeRerollsForSouls)
			{
                m_soulIcon.gameObject.SetActive(true);

                m_soulCostLabel.text = m_dailyChallengeView.challenge.getRerollCost().ToString("N0");

                // The ad option appears only for paid rerolls and only while ads are not removed.
                Utils.setActive(m_rerollAdsButton, !m_dataController.playerData.adsRemoved);
            }
			else
			{
                m_soulIcon.gameObject.SetActive(false);

                m_soulCostLabel.text = "FREE";

                Utils.setActive(m_rerollAdsButton, false);
            }
        }
		else
		{
            m_soulIcon.gameObject.SetActive(true);

            m_soulCostLabel.text = 2500.ToString("N0");

            Utils.setActive(m_rerollAdsButton, false);
        }

        // With no network, the ad button is hidden whatever the branch above chose.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Utils.setActive(m_rerollAdsButton, false);
        }
    }

    private void OnRerollAdsButton()
    {
        if (IsRewardedAdReady())
        {
            // Removed first, so a second tap before the ad shows still leaves one handler of each.
            RewardedAdCompleted -= OnRewardedAdComplete;
            RewardedAdSkipped -= OnRewardedAdSkipped;
            RewardedAdCompleted += OnRewardedAdComplete;
            RewardedAdSkipped += OnRewardedAdSkipped;
            ShowRewardedAd();
        }
        else
        {
            // When no ad is ready, the reroll is granted directly, as if an ad had completed.
            OnRewardedAdComplete(RewardedAdNetwork.UnityAds, null);
        }
    }

    private void OnRewardedAdComplete(RewardedAdNetwork p_network, AdPlacement p_location)
    {
        RewardedAdCompleted -= OnRewardedAdComplete;
        RewardedAdSkipped -= OnRewardedAdSkipped;

        rerollChallenge();
    }

    /// <summary>
    /// A skipped ad gives no reroll; both handlers go, so a later ad shown elsewhere rerolls nothing.
    /// </summary>
    private void OnRewardedAdSkipped(RewardedAdNetwork p_network, AdPlacement p_location)
    {
        RewardedAdCompleted -= OnRewardedAdComplete;
        RewardedAdSkipped -= OnRewardedAdSkipped;
    }

    private void OnRerollButton()
    {
        if (m_dailyChallengeView)
        {
            PlayerData playerData = m_dataController.playerData;

            int numOfFreeRerollsForSouls = m_dataController.playerData.adsRemoved ? 3 : 1;

            // Free rerolls need no payment; a paid reroll goes ahead only when the player's souls
            // cover the cost, and otherwise the tap does nothing.
            if (m_dailyChallengeView.challenge.rerollTimes < numOfFreeRerollsForSouls)
            {
                rerollChallenge();
            }
            else
            {
                if (playerData.souls >= m_dailyChallengeView.challenge.getRerollCost())
                {
                    int rerollCost = m_dailyChallengeView.challenge.getRerollCost();

                    m_economyController.purchaseUsingSouls(rerollCost, "reroll_challenge", "reroll_challenge");

                    rerollChallenge();
                }
            }
        }
		else
		{
            PlayerData playerData = m_dataController.playerData;

            if (playerData.souls >= 2500)
            {
                AudioController.Play("GetItem");

                m_economyController.purchaseUsingSouls(2500, "reload_all_challenges", "reload_daily_challenges");

                // Reload-all spends the souls, reloads through the controller, rebuilds the list
                // popup without a full reload flag and closes.
                m_dailyChallengeController.reloadDailyChallenges();

                m_dailyChallengePopup.reload(false);

                this.close();
            }
        }
    }

    private void rerollChallenge()
    {
        m_rerollButton.interactable = false;
        m_rerollAdsButton.interactable = false;

        PlayerData playerData = m_dataController.playerData;

        // The index is taken before rerolling so the replacement challenge can be read back from
        // the same position in currentChallenges.
        int challengeIndex = playerData.dailyChallengeData.currentChallenges.IndexOf(m_dailyChallengeView.challenge);

        m_dailyChallengeController.rerollSelectedChallenge(m_dailyChallengeView.challenge);

        m_dailyChallengeView.animateReroll(playerData.dailyChallengeData.currentChallenges[challengeIndex]);

        refresh();

        // Both buttons stay disabled for 1.6 seconds, which blocks repeated rerolls during that
        // time.
        DOVirtual.DelayedCall(1.6f, () =>
        {
            m_rerollButton.interactable = true;
            m_rerollAdsButton.interactable = true;
        });
    }

    private void OnCancelRerollButton()
	{
        this.close();
    }
}
