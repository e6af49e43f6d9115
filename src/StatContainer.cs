/*
 * Fills one stat tile. setStat sets its icon, a value read from the game state and a description
 * for the given stat type. For NONE it instead hides the icon and value, shows the empty
 * background and removes the click listener. A click calls select, which plays a sound, shows the
 * selected background and a pulsing bracket, then raises Selected, and deselect undoes the
 * visuals. Call initialize before setStat, because the NONE case removes the listener that
 * initialize adds.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StatContainer : ViewComponent
{
	public Image m_icon;
	public TextMeshProUGUI m_statLabel;
	public Image m_background;
	public RectTransform m_selectBracket;
	public Button m_button;

	[Header("Icons")]
	public Sprite m_heartDropIcon;
	public Sprite m_soulHeartDropIcon;
	public Sprite m_ectoplasmDropIcon;
	public Sprite m_soulDropIcon;
	public Sprite m_fireDamageIcon;
	public Sprite m_poisonDamageIcon;
	public Sprite m_physicalDamageIcon;
	public Sprite m_projectileDamageIcon;
	public Sprite m_invincibilityTimeIcon;
	public Sprite m_speedMultiplierIcon;
	public Sprite m_meterDepletionMultiplierIcon;
	public Sprite m_xpIncreaseMultiplierIcon;

	[Header("Backgrounds")]
	public Sprite m_selectedBackground;
	public Sprite m_normalBackground;
	public Sprite m_emptyBackground;

	[HideInInspector]
	public string description;

	Tweener m_selectBracketAnim;

	public event Action<StatContainer> Selected = (StatContainer a) => { };

	public bool selectable
	{
		get
		{
			return !string.IsNullOrEmpty(description);
		}
	}

	public override void initialize()
	{
		base.initialize();
		m_background.sprite = m_normalBackground;
		// Clicks go to select until setStat(NONE) removes this listener.
		m_button.onClick.AddListener(select);
	}

	public void setStat(StatsContainer.StatType p_statType)
	{
		// With no game controller or game state, the tile is left unchanged.
		if (m_gameController == null || m_gameController.gameState == null)
		{
			return;
		}

		switch (p_statType)
		{
			case StatsContainer.StatType.HEART_DROP_RATE:
				m_icon.sprite = m_heartDropIcon;
				// The multiplier is printed with an "x" suffix, e.g. 1.5 shows as "1.5x".
				m_statLabel.text = string.Format("{0}x", m_gameController.gameState.heartDropMultiplier);
				description = "Rate at which <color=#fd87b8>hearts</color> drop.";
				break;
			case StatsContainer.StatType.SOUL_HEART_DROP_RATE:
				m_icon.sprite = m_soulHeartDropIcon;
				m_statLabel.text = string.Format("{0}x", m_gameController.gameState.soulHeartDropMultiplier);
				description = "Rate at which <color=#8dcbe7>soul hearts</color> drop.";
				break;
			case StatsContainer.StatType.ECTOPLASM_DROP_RATE:
				m_icon.sprite = m_ectoplasmDropIcon;
				m_statLabel.text = string.Format("{0}x", m_gameController.gameState.ectoplasmDropMultiplier);
				description = "Rate at which <color=#99ffa6>ectoplasm</color> drop.";
				break;
			case StatsContainer.StatType.SOULS_DROP_RATE:
				m_icon.sprite = m_soulDropIcon;
				m_statLabel.text = string.Format("{0}x", m_gameController.gameState.soulDropMultiplier);
				description = "Rate at which <color=#8dcbe7>souls</color> drop.";
				break;
			case StatsContainer.StatType.FIRE_DAMAGE_MULTIPLIER:
				m_icon.sprite = m_fireDamageIcon;
				// Values at or below 0.25 are tinted green, e.g. 0.25 shows as a green "0.25x"
				// while 0.5 shows as a plain "0.5x".
				if (m_gameController.gameState.fireDamageMultiplier <= 0.25f)
				{
					m_statLabel.text = string.Format("<color=#99ffa6>{0}x</color>", m_gameController.gameState.fireDamageMultiplier);
				}
				else
				{
					m_statLabel.text = string.Format("{0}x", m_gameController.gameState.fireDamageMultiplier);
				}
				description = "<color=#ffee6b>Fire damage</color> multiplier.\n<color=#ed5e5e>Damage cannot go below 0.25x.</color>";
				break;
			case StatsContainer.StatType.POISON_DAMAGE_MULTIPLIER:
				m_icon.sprite = m_poisonDamageIcon;
				// The same 0.25 threshold and green tint as fire damage apply here.
				if (m_gameController.gameState.poisonDamageMultiplier <= 0.25f)
				{
					m_statLabel.text = string.Format("<color=#99ffa6>{0}x</color>", m_gameController.gameState.poisonDamageMultiplier);

				}
				else
				{
					m_statLabel.text = string.Format("{0}x", m_gameController.gameState.poisonDamageMultiplier);
				}
				description = "<color=#b34ceb>Poison damage</color> multiplier.\n<color=#ed5e5e>Damage cannot go below 0.25x.</color>";
				break;
			case StatsContainer.StatType.PHYSICAL_DAMAGE_MULTIPLIER:
				m_icon.sprite = m_physicalDamageIcon;
				// The same 0.25 threshold and green tint apply to physical damage.
				if (m_gameController.gameState.physicalDamageMultipler <= 0.25f)
				{
					m_statLabel.text = string.Format("<color=#99ffa6>{0}x</color>", m_gameController.gameState.physicalDamageMultipler);
				}
				else
				{
					m_statLabel.text = string.Format("{0}x", m_gameController.gameState.physicalDamageMultipler);
				}
				description = "<color=#8dcbe7>Physical damage</color> multiplier.\n<color=#ed5e5e>Damage cannot go below 0.25x.</color>";
				break;
			case StatsContainer.StatType.PROJECTILE_DAMAGE_MULTIPLIER:
				m_icon.sprite = m_projectileDamageIcon;
				// The same 0.25 threshold and green tint apply to projectile damage.
				if (m_gameController.gameState.projectileDamageMultiplier <= 0.25f)
				{
					m_statLabel.text = string.Format("<color=#99ffa6>{0}x</color>", m_gameController.gameState.projectileDamageMultiplier);
				}
				else
				{
					m_statLabel.text = string.Format("{0}x", m_gameController.gameState.projectileDamageMultiplier);
				}
				description = "<color=#fab194>Projectile damage</color> multiplier.\n<color=#ed5e5e>Damage cannot go below 0.25x.</color>";
				break;
			case StatsContainer.StatType.INVINCIBILITY_TIME:
				m_icon.sprite = m_invincibilityTimeIcon;
				// This value is printed as seconds, e.g. 1.5 shows as "1.5 sec".
				m_statLabel.text = string.Format("{0} sec", m_gameController.gameState.invincibilityTimeMultiplier);
				description = "Invincibility time after taking damage.";
				break;
			case StatsContainer.StatType.SPEED_MULTIPLIER:
				m_icon.sprite = m_speedMultiplierIcon;
				m_statLabel.text = string.Format("{0}x", m_gameController.gameState.speedMultiplier);
				description = "Molli's movement speed.";
				break;
			case StatsContainer.StatType.METER_DEPLETION_MULTIPLIER:
				m_icon.sprite = m_meterDepletionMultiplierIcon;
				// The meter-depletion stat reads chainDrainMultiplier.
				m_statLabel.text = string.Format("{0}x", m_gameController.gameState.chainDrainMultiplier);
				description = "Rate at which the chain meter is drained.";
				break;
			case StatsContainer.StatType.XP_INCREASE_MULTIPLIER:
				m_icon.sprite = m_xpIncreaseMultiplierIcon;
				// xpPercentBonus is a fraction scaled to a percent: 0.1 shows as "+10%".
				m_statLabel.text = string.Format("+{0}%", m_gameController.gameState.xpPercentBonus * 100.0f);
				description = "Additional XP granted at the end of the run.";
				break;
			case StatsContainer.StatType.NONE:
				// NONE empties the description, so the tile reports not selectable and clicks no
				// longer reach select.
				Utils.setActive(m_icon, false);
				Utils.setActive(m_statLabel, false);
				description = string.Empty;
				m_background.sprite = m_emptyBackground;
				m_button.onClick.RemoveListener(select);
				break;
		}
	}

	public void select()
	{
		AudioController.Play("UI-SelectCharm-Preview");
		m_background.sprite = m_selectedBackground;
		Utils.setActive(m_selectBracket, true);
		// Selected fires before the bracket animation starts; StatsContainer handles it by
		// deselecting the previously selected tile.
		Selected(this);
		animateSelectBracket();
	}

	public void deselect()
	{
		Utils.setActive(m_selectBracket, false);
		m_background.sprite = m_normalBackground;
	}

	void animateSelectBracket()
	{
		// Completing the running pulse first stops two loops from fighting over the bracket size.
		if (m_selectBracketAnim != null && m_selectBracketAnim.IsActive())
		{
			m_selectBracketAnim.Kill(true);
		}

		// Starts at 72x24, then loops forever (-1) to 70x22 and back over 0.25 s each way.
		m_selectBracket.sizeDelta = new Vector2(72, 24);
		m_selectBracketAnim = m_selectBracket.DOSizeDelta(new Vector2(70, 22), 0.25f).SetLoops(-1, LoopType.Yoyo);
	}
}
