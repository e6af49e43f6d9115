/*
 * Wakes a set of statues at wave start and makes them fire one at a time, in list order, every
 * SHOOT_DELAY of GameTime.delta. At wave end, it puts them all to sleep.
 */
using UnityEngine;
using System.Collections.Generic;

public class LivingStatueWaveEvent : WaveEventBehaviour {
	public const float SHOOT_DELAY = 4f;

	public List<LivingStatue> m_statues;

	private int m_currentStatueIndex;
	private bool m_shoot;
	private float m_shootTimer;

	public override void initialize (Wave p_wave)
	{
		base.initialize (p_wave);

		m_shoot = false;
		for (int i = 0; i < m_statues.Count; i++) {
			m_statues [i].initialize ();
		}
	}

	public override void OnWaveStart ()
	{
		base.OnWaveStart ();

		m_shoot = true;
		for (int i = 0; i < m_statues.Count; i++) {
			m_statues [i].wake ();
		}
	}

	public void Update() {
		if (m_shoot == false) {
			return;
		}

		CnCState cncState = m_stateController.getState () as CnCState;
		if (!cncState.updateEntities) {
			return;
		}

		// m_shootTimer starts at 0, so the first statue fires on the first updating frame; the
		// index then wraps, so with 3 statues it goes 0, 1, 2, 0.
		m_shootTimer -= GameTime.delta;
		if (m_shootTimer <= 0f) {
			m_shootTimer = SHOOT_DELAY;
			m_statues [m_currentStatueIndex].shoot ();
			++m_currentStatueIndex;
			if (m_currentStatueIndex >= m_statues.Count) {
				m_currentStatueIndex = 0;
			}
		}
	}

	public override void OnWaveEnd ()
	{
		base.OnWaveEnd ();

		m_shoot = false;
		for (int i = 0; i < m_statues.Count; i++) {
			m_statues [i].sleep ();
		}
	}

}
