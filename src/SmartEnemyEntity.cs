/*
 * Base for enemies run by a map of states. update hands each frame to the EnemyState stored under
 * m_currentState. Pause, unpause and player-death events reach that state through handlers that
 * initialize subscribes and destroy removes. m_states is created empty in initialize, so states
 * added before base.initialize would be lost.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SmartEnemyEntity : EnemyEntity {
	protected Enum m_currentState;
	protected Dictionary<Enum, EnemyState> m_states;

	public override void initialize() {
		base.initialize();

		m_states = new Dictionary<Enum, EnemyState>();

		m_gameHud.pauseAction += OnPause;
		m_gameHud.unpauseAction += OnUnPause;

		m_player.playerDeath += OnPlayerDeath;
	}

	public override void update(float p_deltaTime) {
		if (!m_active) return;
        base.update(p_deltaTime);

		if (m_currentState != null && m_states.ContainsKey(m_currentState)) {
			m_states[m_currentState].update(p_deltaTime);
		} else {
			Debug.Log("not updating");
		}
	}

	/// <summary>
	/// Calls exit on the old state and enter on the new one, each only if registered. A null or
	/// unregistered state is still stored; update then just logs 'not updating'.
	/// </summary>
	public virtual void changeState(Enum p_state) {
		if (m_currentState != null && m_states.ContainsKey(m_currentState)) {
			m_states[m_currentState].exit();
		}

		m_currentState = p_state;

		if (m_currentState != null && m_states.ContainsKey(m_currentState)) {
			m_states[m_currentState].enter();
		}
	}

	protected virtual void OnPause() {
		if (m_currentState != null && m_states.ContainsKey(m_currentState)) {
			m_states[m_currentState].OnPause();
		}
	}

	protected virtual void OnUnPause() {
		if (m_currentState != null && m_states.ContainsKey(m_currentState)) {
			m_states[m_currentState].OnUnPause();
		}
	}

	protected virtual void OnPlayerDeath() {

	}

	public override void destroy() {
		m_gameHud.pauseAction -= OnPause;
		m_gameHud.unpauseAction -= OnUnPause;

		m_player.playerDeath -= OnPlayerDeath;

		base.destroy();
	}
}
