/*
 * Drives the main-menu heads-up display: a strip that shows either the heart container or the XP
 * bar, plus store and swap buttons and debug hooks that feed made-up health data to the heart
 * container. open adds the button listeners and resets to the hearts-visible layout, and close
 * removes those same listeners before handing off to the base view. Heart totals come from player
 * data plus the modifiers of the charms equipped on the current flashlight, converted to
 * quarter-heart units. The debug methods share one separate HealthData value that is first filled
 * with a single full heart.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuHud : CnCView
{
	/// <summary>
	/// Fade group for the whole HUD, set by hide and show; MainMenuScreen hides it on the title
	/// menu and shows it with the flashlight screen.
	/// </summary>
	public CanvasGroup m_canvasGroup;

	public HeartContainer m_heartContainer;

	public ExperienceBarMain m_xpBar;

	public SoulCounterView m_soulCounterView;

	public EctoplasmCounterView m_ectoplasmCounterView;

	public HeartPieceContainerEffects m_heartPieceContainerEffects;

	public Button m_storeButton;

	public CanvasGroup m_heartPieceEffects;

	public CanvasGroup m_heartCanvas;

	public CanvasGroup m_xpCanvas;

	public Button m_swapXPHeartButton;

	public RectTransform m_header;

	/// <summary>
	/// Inspector amounts used by the debug methods below, in quarter-heart units, since one heart
	/// is 4 health.
	/// </summary>
	[Header("Debug")]
	public int m_addHeartsAmount;

	public int m_addSoulHeartsAmount;

	public int m_damageAmount;

	/// <summary>
	/// True while the heart canvas is the visible side; swapXPHeart flips it before choosing which
	/// canvas to animate in.
	/// </summary>
	private bool m_heartsVisible;

	private HealthData m_healthData;

	/// <summary>
	/// Kept apart from m_healthData so debug edits leave the real totals alone; a maxHealth of 0
	/// marks it as not yet set up.
	/// </summary>
	private HealthData debugHealthData;

	public override void open()
	{
		// When m_iPhoneX is set, the top edge is pulled 14 units down while the horizontal offset
		// is kept.
		if (m_iPhoneX)
		{
			var rectTransform = transform as RectTransform;
			rectTransform.offsetMax = new Vector2(rectTransform.offsetMax.x, -14f);
		}
		m_xpBar.initialize();
		m_heartPieceContainerEffects.initialize();
		m_storeButton.onClick.AddListener(showStore);
		m_swapXPHeartButton.onClick.AddListener(swapXPHeart);
		// Starting layout matches m_heartsVisible being true, so the first swap moves to the XP
		// bar.
		m_heartsVisible = true;
		m_heartCanvas.alpha = 1f;
		m_heartPieceEffects.alpha = 1f;
		m_xpCanvas.alpha = 0f;
		initializeHeartContainers();
	}

	public override void close()
	{
		m_storeButton.onClick.RemoveListener(showStore);
		m_swapXPHeartButton.onClick.RemoveListener(swapXPHeart);
		base.close();
	}

	public void hide()
	{
		m_canvasGroup.alpha = 0f;
	}

	public void show()
	{
		m_canvasGroup.alpha = 1f;
	}

	private void showStore()
	{
		// Does nothing if the view controller returns an IAP screen; otherwise forwards the press
		// to the flashlight screen of the main menu screen, if that screen exists.
		if (m_viewController.getView<IAPScreen>(ViewDefinition.IAP_SCREEN))
		{
			return;
		}
		MainMenuScreen screen = m_viewController.getView<MainMenuScreen>(ViewDefinition.MAIN_MENU);
		if (screen)
		{
			screen.flashlightScreen.OnStorePressed();
		}
	}

	private void swapXPHeart()
	{
		AudioController.Play("UI-ClickDrop");
		// The button stays disabled until the incoming canvas finishes: the outgoing tween ends at
		// 0.5s and the incoming one at 0.25 + 0.5 = 0.75s, so the two swaps cannot overlap.
		m_swapXPHeartButton.interactable = false;
		m_heartsVisible = !m_heartsVisible;
		if (m_heartsVisible)
		{
			// The XP canvas slides off left, then snaps back to zero offset while transparent so
			// it can slide in next time; the hearts start offset one width left and slide in.
			Utils.getRect(m_xpCanvas).DOAnchorPosX(-Utils.getRect(m_xpCanvas).sizeDelta.y, 0.5f).SetEase(Ease.InBack)
				.OnComplete(delegate
				{
					m_xpCanvas.alpha = 0f;
					Utils.getRect(m_xpCanvas).anchoredPosition = Vector2.zero;
				});
			m_heartPieceEffects.DOFade(1f, 0.5f);
			Utils.getRect(m_heartCanvas).anchoredPosition = new Vector2(-Utils.getRect(m_heartCanvas).sizeDelta.x, 0f);
			m_heartCanvas.alpha = 1f;
			Utils.getRect(m_heartCanvas).DOAnchorPosX(0f, 0.5f).SetDelay(0.25f)
				.SetEase(Ease.OutBack)
				.OnComplete(delegate
				{
					m_swapXPHeartButton.interactable = true;
				});
		}
		else
		{
			// Same as the branch above with the two canvases exchanged; the heart-piece effects
			// fade out together with the hearts.
			Utils.getRect(m_heartCanvas).DOAnchorPosX(-Utils.getRect(m_heartCanvas).sizeDelta.y, 0.5f).SetEase(Ease.InBack)
				.OnComplete(delegate
				{
					m_heartCanvas.alpha = 0f;
					Utils.getRect(m_heartCanvas).anchoredPosition = Vector2.zero;
				});
			m_heartPieceEffects.DOFade(0f, 0.5f);
			Utils.getRect(m_xpCanvas).anchoredPosition = new Vector2(-Utils.getRect(m_xpCanvas).sizeDelta.x, 0f);
			m_xpCanvas.alpha = 1f;
			Utils.getRect(m_xpCanvas).DOAnchorPosX(0f, 0.5f).SetDelay(0.25f)
				.SetEase(Ease.OutBack)
				.OnComplete(delegate
				{
					m_swapXPHeartButton.interactable = true;
				});
		}
	}

	private void initializeHeartContainers()
	{
		PlayerData playerData = m_dataController.playerData;
		// Adds up each equipped charm's modifiers at its current level; two charms with
		// heartsModifier 1 and 2 add 3 hearts.
		int charmHearts = 0;
		int charmSoulHearts = 0;
		FlashlightState flashlightState = playerData.getFlashlightState(playerData.currentFlashlight);
		for (int i = 0; i < flashlightState.charms.Count; i++)
		{
			string charmId = flashlightState.charms[i];
			CharmState charmState = playerData.charmData.getCharmState(charmId);
			// A charm id with no stored state ends the method early, so neither m_healthData nor
			// the heart container changes on this call.
			if (charmState == null)
			{
				return;
			}
			GameDataEditor.GDECharmUpgradesData charmUpgradeData = CharmUtils.getCharmUpgradeData(charmState.id, charmState.level);
			charmHearts += charmUpgradeData.heartsModifier;
			charmSoulHearts += charmUpgradeData.soulHeartModifier;
		}
		m_healthData = default(HealthData);
		// Health is in quarter hearts: 3 base hearts plus 1 from charms gives maxHealth 16, and
		// current health starts full. Soul hearts become armor the same way.
		m_healthData.maxHealth = (playerData.heartData.hearts + charmHearts) * 4;
		m_healthData.currentHealth = m_healthData.maxHealth;
		m_healthData.currentArmor = (playerData.heartData.soulHearts + charmSoulHearts) * 4;
		m_heartContainer.updateHealth(m_healthData);
	}

	public void refresh()
	{
		// Rebuilds the display from current player data; the debug health data is not touched.
		initializeHeartContainers();
	}

	public void addHeart()
	{
		initDebugHealthData();
		// Adds one heart slot of 4 units but fills only m_addHeartsAmount of it, with no limit
		// against maxHealth here.
		debugHealthData.maxHealth += 4;
		debugHealthData.currentHealth += m_addHeartsAmount;
		m_heartContainer.updateHealth(debugHealthData);
	}

	public void addHealth()
	{
		initDebugHealthData();
		debugHealthData.currentHealth += m_addHeartsAmount;
		// Limited to max: with max 4 and current 3, adding 2 leaves 4.
		if (debugHealthData.currentHealth > debugHealthData.maxHealth)
		{
			debugHealthData.currentHealth = debugHealthData.maxHealth;
		}
		m_heartContainer.updateHealth(debugHealthData);
	}

	public void addSoulHeart()
	{
		initDebugHealthData();
		debugHealthData.currentArmor += m_addSoulHeartsAmount;
		m_heartContainer.updateHealth(debugHealthData);
	}

	public void doDamage()
	{
		initDebugHealthData();
		int damageLeft = m_damageAmount;
		// Armor takes damage first and the rest goes to health: armor 2 and damage 5 leaves armor
		// 0 and takes 3 from health. Health may go below zero.
		if (debugHealthData.currentArmor > 0)
		{
			debugHealthData.currentArmor -= damageLeft;
			if (debugHealthData.currentArmor < 0)
			{
				damageLeft = Mathf.Abs(debugHealthData.currentArmor);
				debugHealthData.currentArmor = 0;
			}
			else
			{
				damageLeft = 0;
			}
		}
		debugHealthData.currentHealth -= damageLeft;
		if (debugHealthData.currentHealth <= 0)
		{
			Debug.Log("Character dead");
		}
		m_heartContainer.updateHealth(debugHealthData);
	}

	public void resetDebugData()
	{
		// Back to one full heart; currentArmor keeps its value.
		debugHealthData.maxHealth = 4;
		debugHealthData.currentHealth = 4;
		m_heartContainer.updateHealth(debugHealthData);
	}

	private void initDebugHealthData()
	{
		// A maxHealth of 0 is how the default struct starts, so this fills it only on first use.
		if (debugHealthData.maxHealth == 0)
		{
			debugHealthData.maxHealth = 4;
			debugHealthData.currentHealth = 4;
		}
	}
}
