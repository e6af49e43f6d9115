/*
 * Draws a Health component as a row of heart icons, four points per heart, followed by armour
 * hearts. Each redraw destroys the existing children and instantiates fresh HeartView prefabs,
 * filling them point by point from the current health and armour. Icons beyond ten are summarised
 * in a text counter. It subscribes to the Health's damage and death events so each hit triggers a
 * redraw, and drops those subscriptions while disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HeartContainer : MonoBehaviour
{
	public const int MAX_HEARTS_TO_DISPLAY = 10;

    public RectTransform m_heartPrefab;

	public TextMeshProUGUI m_invisibleHeartsDisplay;

    private Health m_health;

    public GridLayoutGroup gridLayout { get { return GetComponent<GridLayoutGroup>(); } }

	/// <summary>
	/// Subscribes only on the first call; later calls, even with a different Health, just redraw
	/// the stored one.
	/// </summary>
	public void setHealth(Health p_health)
    {
        if (m_health == null)
        {
            m_health = p_health;
            m_health.OnDamaged += OnDamaged;
            m_health.OnDeath += OnDeath;
        }

		updateHealth (m_health.getHealthData ());
    }

	public void updateHealthAnimated()
	{
		updateHealth (m_health.getHealthData ());
	}

	public void updateHealth()
    {
		updateHealth (m_health.getHealthData ());
    }

	public void updateHealth(HealthData p_healthData)
	{
		//destroy all heart containers
		for (int i = this.transform.childCount - 1; i > -1; i--)
		{
			Destroy(this.transform.GetChild(i).gameObject);
		}

		//only show up to 10 hearts, for performance
		// Rounds up to whole hearts, e.g. max health 10 gives 3 hearts and armour 5 gives 2.
		int hearts = p_healthData.maxHealth / 4;
		hearts += p_healthData.maxHealth % 4 > 0 ? 1 : 0;
		int armor = p_healthData.currentArmor / 4;
		armor += p_healthData.currentArmor % 4 > 0 ? 1 : 0;

		int max = hearts + armor;
		// Counts icons that do not fit: 8 hearts plus 3 armour gives 11, so 10 are drawn and the
		// counter reads x1. Health hearts come first, so armour icons are the ones left out.
		int diffrance = Mathf.Clamp (max - MAX_HEARTS_TO_DISPLAY, 0, int.MaxValue);
		if (max > MAX_HEARTS_TO_DISPLAY)
		{
			max = MAX_HEARTS_TO_DISPLAY;
		}

		//display heart or armor
		int currentHeart = 0;
		int currentArmor = 0;
		for (int i = 0; i < max; i++)
		{
			RectTransform obj = Instantiate (m_heartPrefab);
			obj.SetParent (this.transform, false);
			HeartView view = obj.GetComponent<HeartView> ();
			// Indexes below hearts become health icons and the rest become armour icons.
			view.initialize (i < hearts ? HeartType.NORMAL : HeartType.ARMOR);

			for (int b = 0; b < 4; b++)
			{
				// Points are handed out in order, up to four per icon: with currentHealth 6, the
				// first heart gets 4, the second gets 2 and any others stay empty.
				if (view.m_heartType == HeartType.NORMAL && currentHeart < p_healthData.currentHealth)
				{
					currentHeart++;
					view.incrementHeart ();
				}
				else if (view.m_heartType == HeartType.ARMOR && currentArmor < p_healthData.currentArmor)
				{
					currentArmor++;
					view.incrementHeart ();
				}
			}
		}

		//display invisible hearts
		if (diffrance > 0)
		{
			m_invisibleHeartsDisplay.text = string.Format ("x{0}", diffrance);

			if (!m_invisibleHeartsDisplay.gameObject.activeSelf)
			{
				m_invisibleHeartsDisplay.gameObject.SetActive (true);
			}
		}
		else
		{
			if (m_invisibleHeartsDisplay.gameObject.activeSelf)
			{
				m_invisibleHeartsDisplay.gameObject.SetActive (false);
			}
		}
	}

	void OnEnable()
	{
		if (m_health)
		{
			// Removing first keeps a re-enable from adding a second copy of each handler; removing
			// a handler that is not subscribed has no effect.
			m_health.OnDamaged -= OnDamaged;
			m_health.OnDeath -= OnDeath;
			m_health.OnDamaged += OnDamaged;
			m_health.OnDeath += OnDeath;
		}
	}

	void OnDisable()
	{
		if (m_health)
		{
			m_health.OnDamaged -= OnDamaged;
			m_health.OnDeath -= OnDeath;
		}
	}

	void OnDamaged(DamageInfo p_info, Entity p_entity)
	{
		updateHealth (m_health.getHealthData());
	}

	void OnDeath(DamageInfo p_info, Entity p_entity)
	{
		updateHealth (m_health.getHealthData());
	}
}
