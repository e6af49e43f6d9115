/*
 * Shows a three-slot login reward row, lets the player claim the current slot once and advances
 * the claim index. open lays out each slot from the saved login data, places a cursor beside the
 * current slot and animates the popup in. The collect button works only after that animation ends.
 * OnCollect grants souls, ectoplasm or a random charm, records the claim and saves, and close
 * animates the popup out and destroys it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class LoginBonusPopup : CnCView
{
	public RectTransform	m_rewardCursor;
	public RectTransform	m_loginRewardLayout;
	public RectTransform	m_popupContainer;
	public CanvasGroup		m_background;
	public Button			m_collectButton;
	public LootBoxRewardView m_lootBoxRewardView;

	public override void open()
	{
		m_lootBoxRewardView.initialize ();

		LoginBonusData loginBonusData = m_dataController.playerData.loginBonusData;
		for (int i = 0; i < m_loginRewardLayout.childCount; i++) {
			LoginBonusRewardItem rewardItem = m_loginRewardLayout.GetChild (i).GetComponent<LoginBonusRewardItem> ();
			rewardItem.initialize ();
			// Slots before rewardBonusIndex are marked as past and numbered from 1. loginRewards
			// must have an entry for each child of the layout.
			rewardItem.setStatus (i < loginBonusData.rewardBonusIndex, i + 1);
			rewardItem.setRewardState (loginBonusData.loginRewards [i]);
		}

		LoginBonusRewardItem normalLoginBonusItem = m_loginRewardLayout.GetChild (loginBonusData.rewardBonusIndex).GetComponent<LoginBonusRewardItem> ();
		float rewardYPosition = 0;
		// The cursor height is 32 for index 0, -2 for index 1 and -38 for any other index.
		if (loginBonusData.rewardBonusIndex == 0) {
			rewardYPosition = 32;	
		} else if (loginBonusData.rewardBonusIndex == 1) {
			rewardYPosition = -2;	
		} else {
			rewardYPosition = -38;	
		}
		m_rewardCursor.anchoredPosition = new Vector2 (m_rewardCursor.anchoredPosition.x, rewardYPosition);

		m_popupContainer.localScale = Vector3.zero;
		// The collect listener is added only once the one-second scale-in ends, so the button
		// cannot claim during the animation.
		m_popupContainer.DOScale (1, 1).SetEase (Ease.OutElastic).OnComplete (() => {
			m_collectButton.onClick.AddListener (OnCollect);	
		});

		m_background.alpha = 0;
		m_background.DOFade (1, 0.5f);
	}

	public override void close ()
	{
		m_background.DOFade (0, 0.5f);
		m_background.interactable = false;
		m_background.blocksRaycasts = false;
		m_popupContainer.DOScale (0, 0.5f).SetEase (Ease.InBack);
		// Destruction waits 0.5 seconds, the same length as the fade-out and scale-out.
		DOVirtual.DelayedCall (0.5f, () => {
			GameObject.Destroy (gameObject);
		});
	}

	private void OnCollect ()
	{
		// The listener is removed first so a second click cannot claim the reward again.
		m_collectButton.onClick.RemoveListener (OnCollect);

		LoginBonusData loginBonusData = m_dataController.playerData.loginBonusData;

		LoginBonusRewardItem loginBonus = m_loginRewardLayout.GetChild (loginBonusData.rewardBonusIndex).GetComponent<LoginBonusRewardItem> ();
		GameDataEditor.GDELoginBonusRewardData reward = loginBonus.loginBonus;

		// Souls take priority over ectoplasm, and a slot with neither gives a random charm.
		// Currency rewards fly from the slot to their counter and close the popup at once, while
		// the charm path keeps the popup open until the loot box view is collected.
		if (reward.soulReward > 0) {
			m_economyController.giveSoulCurrency (reward.soulReward, "login_bonus");
			SoulCounterView soulCounterView = FindObjectOfType<SoulCounterView> ();
			soulCounterView.createRewardFlow (reward.soulReward, m_dataController.playerData.souls, loginBonus.rect, true);
			m_viewController.close(ViewDefinition.LOGIN_BONUS_POPUP);
		} else if (reward.ectoplasmReward > 0) {
			m_economyController.giveEcoplasmCurrency (reward.ectoplasmReward, "login_bonus");
			EctoplasmCounterView ectoplasmCounterView = FindObjectOfType<EctoplasmCounterView> ();
			ectoplasmCounterView.createRewardFlow (reward.ectoplasmReward, m_dataController.playerData.ectoplasm, loginBonus.rect, true);
			m_viewController.close(ViewDefinition.LOGIN_BONUS_POPUP);
		} else {
			CharmState claimedCharm = m_dataController.playerData.charmData.getCharmState (PlayerCharmData.getRandomCharm().Key);
			m_lootBoxRewardView.gameObject.SetActive (true);
			m_lootBoxRewardView.setupCharmReward (claimedCharm);
			m_lootBoxRewardView.collectAction += OnCollectLootBox;

			Vector2 pos = m_lootBoxRewardView.rect.anchoredPosition;
			// The loot box starts one screen height below its place and slides back to its
			// laid-out position in half a second.
			m_lootBoxRewardView.rect.anchoredPosition = new Vector2 (0, -m_viewController.targetScreenSize.y);
			m_lootBoxRewardView.rect.DOAnchorPos (pos, 0.5f);
		}

		loginBonusData.loginRewards [loginBonusData.rewardBonusIndex].claimed = true;
		// DateTime.Today is the local date at midnight, so the stored ticks mark the day of the
		// claim, not the time of day.
		loginBonusData.lastRewardClaimTime = System.DateTime.Today.Ticks;

		// The index wraps after the third slot: index 2 becomes 3 and is then reset to 0.
		loginBonusData.rewardBonusIndex++;
		if (loginBonusData.rewardBonusIndex > 2) {
			loginBonusData.rewardBonusIndex = 0;
		}
		m_dataController.save ();
	}

	private void OnCollectLootBox()
	{
		m_lootBoxRewardView.collectAction -= OnCollectLootBox;
		// The loot box slides back off the bottom of the screen before the popup closes.
		m_lootBoxRewardView.rect.DOAnchorPos (new Vector2 (0, -m_viewController.targetScreenSize.y), 0.5f).OnComplete (() => {
			m_viewController.close(ViewDefinition.LOGIN_BONUS_POPUP);
		});
	}
}
