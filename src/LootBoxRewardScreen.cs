/*
 * Creates a loot box or ghost gift reward view over a fading background, fills it with a charm,
 * flashlight or purchase reward and opens it. Collecting the reward closes the view, destroys it
 * and then raises closeComplete.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LootBoxRewardScreen : CnCView
{
	/// <summary>
	/// Starts with an empty delegate so OnCloseLootBox can raise it without a null check.
	/// </summary>
	public event Action closeComplete = delegate {};

	public CanvasGroup			m_background;
	public LootBoxRewardView	m_lootBoxViewPrefab;
	public LootBoxRewardView	m_ghostGiftViewPrefab;

	private LootBoxRewardView	m_lootBoxView;
	private bool				m_openedLootBox;

	public override void open()
	{
		m_background.alpha = 0;
		m_background.DOFade (1, 0.5f);
	}

	private void createLootBox (LootBoxRewardScreen.LootBoxType p_lootBoxtype)
	{
		GameObject lootBoxGO = null;
		if (p_lootBoxtype == LootBoxType.NORMAL) {
			lootBoxGO = m_lootBoxViewPrefab.gameObject;
		} else if (p_lootBoxtype == LootBoxType.GHOST_GIFT) {
			lootBoxGO = m_ghostGiftViewPrefab.gameObject;
		}
		GameObject lootBoxObject = Instantiate (lootBoxGO) as GameObject;
		// SetParent with worldPositionStays false keeps the prefab's local layout under this
		// screen.
		lootBoxObject.transform.SetParent (transform, false);
		// Only the most recently created view is held, and its collect event is routed to
		// OnCollect.
		m_lootBoxView = lootBoxObject.GetComponent<LootBoxRewardView>();
		m_lootBoxView.initialize ();
		m_lootBoxView.collectAction += OnCollect;
	}
	public void setupCharmReward (CharmState p_charmState, LootBoxRewardScreen.LootBoxType p_lootBoxtype = LootBoxRewardScreen.LootBoxType.NORMAL)
	{
		createLootBox (p_lootBoxtype);
		m_lootBoxView.setupCharmReward (p_charmState);
		m_lootBoxView.open ();
	}

	public void setupFlashlightReward (FlashlightState p_flashlight, LootBoxRewardScreen.LootBoxType p_lootBoxtype = LootBoxRewardScreen.LootBoxType.NORMAL)
	{
		createLootBox (p_lootBoxtype);
		m_lootBoxView.setupFlashlightReward (p_flashlight);
		m_lootBoxView.open ();
	}

	public void setupIapReward(string p_iapReward, LootBoxRewardScreen.LootBoxType p_lootBoxtype = LootBoxRewardScreen.LootBoxType.NORMAL)
	{
		createLootBox (p_lootBoxtype);
		m_lootBoxView.setupIapReward(p_iapReward);
		m_lootBoxView.open ();
	}

	private void OnCollect()
	{ 
		m_lootBoxView.collectAction -= OnCollect;
		// The handler unsubscribes, then waits for the view's 0.5-second close tween to finish
		// before OnCloseLootBox destroys the view and raises closeComplete.
		m_lootBoxView.close (0.5f).OnComplete (OnCloseLootBox);
	}
	private void OnCloseLootBox ()
	{
		Destroy (m_lootBoxView.gameObject);
		m_openedLootBox = true;
		closeComplete ();
	}

	public enum LootBoxType
	{
		NORMAL,
		GHOST_GIFT
	}
}
