/*
 * Builds one StatContainer tile for each StatType in m_stats as children of this transform and
 * keeps a single selection among them. When a tile is selected, the previously selected tile is
 * deselected if it differs, m_lastStat is updated and Selected is raised again. initialize reports
 * the first child tile as selected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StatsContainer : ViewComponent
{
	public enum StatType
	{
		NONE,
		HEART_DROP_RATE,
		SOUL_HEART_DROP_RATE,
		ECTOPLASM_DROP_RATE,
		SOULS_DROP_RATE,
		FIRE_DAMAGE_MULTIPLIER,
		POISON_DAMAGE_MULTIPLIER,
		PHYSICAL_DAMAGE_MULTIPLIER,
		PROJECTILE_DAMAGE_MULTIPLIER,
		INVINCIBILITY_TIME,
		SPEED_MULTIPLIER,
		METER_DEPLETION_MULTIPLIER,
		XP_INCREASE_MULTIPLIER
	}

	public StatContainer m_statPrefab;
	public List<StatType> m_stats;

	[HideInInspector]
	public StatContainer m_lastStat;

	public event Action<StatContainer> Selected = (StatContainer a) => { };

	public override void initialize()
	{
		base.initialize();
		createStats();
		// Calling OnSelected directly raises Selected for child 0 without that tile's select
		// visuals or sound; GetChild throws if there are no children.
		OnSelected(transform.GetChild(0).GetComponent<StatContainer>());
	}

	void createStats()
	{
		for (int i = 0; i < m_stats.Count; i++)
		{
			Transform statTransform = GameObject.Instantiate(m_statPrefab.transform) as Transform;
			statTransform.SetParent(this.transform, false);
			StatContainer container = statTransform.GetComponent<StatContainer>();
			container.initialize();
			container.setStat(m_stats[i]);
			container.Selected += OnSelected;
		}
	}

	void OnSelected(StatContainer p_stat)
	{
		// Selecting the same tile again skips the deselect, so its visuals stay.
		if (m_lastStat && m_lastStat != p_stat)
			m_lastStat.deselect();
		m_lastStat = p_stat;
		Selected(p_stat);
	}
}
