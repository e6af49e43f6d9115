/*
 * Floods the room during a wave: after a delay, the flood sprite parts, a damaging box collider
 * and a bubble effect rise together, the full water bobs, and at wave end everything drains back
 * to zero. For the length of the wave, one extra floor collider is switched to a solid layer, and
 * it is switched back to a passthrough layer afterwards. Update runs a small state machine on
 * m_updateFlood, m_fill, m_fillComplete and m_updateRemove. It does nothing until initialize has
 * set the controllers, or while entities are not updating.
 */
using UnityEngine;
using System.Collections.Generic;

public class FloodWaveEvent : WaveEventBehaviour {
	public const float FLOOD_DELAY = 2f;
	public const float FILL_SPEED = 0.5f;
	public const float TARGET_FILL_SIZE = 1.5f;
	public const int FLOOR_TO_SOLIDIFY = 1;

	private bool m_updateFlood;
	private float m_floodTimer;
	private bool m_fill;
	private bool m_fillComplete;
	private bool m_updateRemove;
	public int m_solidLayer;
	public int m_passthroughLayer;
	public List<SpriteRenderer> m_floodParts;
	public Damager m_floodDamager;
	public Transform m_bubbles;

	public override void initialize (Wave p_wave)
	{
		base.initialize (p_wave);

		// Every flood part, the damager collider and the bubbles start at zero height, so the
		// first fill grows from nothing.
		for (int i = 0; i < m_floodParts.Count; ++i) {
			m_floodParts [i].size = new Vector2 (m_floodParts [i].size.x, 0f);
		}

		m_floodDamager.initialize (null);
		m_floodDamager.active = false;
		m_floodDamager.boxCollider.size = new Vector2 (m_floodDamager.boxCollider.size.x, 0f);
		m_bubbles.gameObject.SetActive(false);
	}

	public override void OnWaveStart ()
	{
		m_updateFlood = true;
		m_floodTimer = 0f;
		m_fill = false;
		m_fillComplete = false;
		m_updateRemove = false;
		m_effectsController.ScreenTremble (2, 2f);

		m_wave.room.m_extraFloorColliders [FLOOR_TO_SOLIDIFY].changeLayer(m_solidLayer);
	}

	public override void OnWaveEnd() {
		m_updateFlood = false;
		m_floodTimer = 0f;
		m_fill = false;
		m_fillComplete = false;
		m_updateRemove = true;

		m_wave.room.m_extraFloorColliders [FLOOR_TO_SOLIDIFY].changeLayer(m_passthroughLayer);
		m_effectsController.ScreenTremble (2, 2f);
	}

	void Update() {
		if (m_stateController == null) {
			return;
		}

		CnCState cncState = (CnCState)m_stateController.getState ();
		if (!cncState.updateEntities) {
			return;
		}

		if (m_updateFlood) {
			// Waiting phase: with FLOOD_DELAY 2, the water starts rising once accumulated
			// GameTime.delta reaches 2.
			if (!m_fill && !m_fillComplete) {
				m_floodTimer += GameTime.delta;
				if (m_floodTimer >= FLOOD_DELAY) {
					m_fill = true;
					m_floodDamager.active = true;
					m_bubbles.gameObject.SetActive (true);
					m_bubbles.localScale = new Vector3 (1f, 0f, 1f);
				}
			} else if (m_fill) {
				for (int i = 0; i < m_floodParts.Count; ++i) {
					m_floodParts [i].size = new Vector2 (m_floodParts [i].size.x, m_floodParts [i].size.y + FILL_SPEED * GameTime.delta);
					// All parts rise at the same rate, but both flags are overwritten for each
					// part, so the last part in the list decides when filling stops; starting from
					// zero, that takes 1.5 / 0.5 = 3 of accumulated delta.
					m_fillComplete = m_floodParts [i].size.y >= TARGET_FILL_SIZE;
					m_fill = !m_fillComplete;
				}
				// The collider height is capped at 0.6, which it reaches after 1.2 of delta, and
				// an offset of half its height keeps its bottom edge fixed; the bubbles are placed
				// the same way and cap at scale 1.
				m_floodDamager.boxCollider.size = new Vector2 (m_floodDamager.boxCollider.size.x, Mathf.Clamp (m_floodDamager.boxCollider.size.y + FILL_SPEED * GameTime.delta, 0f, 0.6f));
				m_floodDamager.boxCollider.offset = new Vector2 (0f, m_floodDamager.boxCollider.size.y * 0.5f);
				m_bubbles.localScale = new Vector3 (1f, m_bubbles.localScale.y + FILL_SPEED * GameTime.delta, 1f);
				if (m_bubbles.localScale.y > 1f) {
					m_bubbles.localScale = Vector3.one;
				}
				m_bubbles.localPosition = new Vector2 (0f, m_bubbles.localScale.y * 0.5f);
			} else if (m_fillComplete) {
				// oscillate
				float oscillate = Mathf.Sin (Time.time) * 0.1f;
				for (int i = 0; i < m_floodParts.Count; ++i) {
					m_floodParts [i].size = new Vector2 (m_floodParts [i].size.x, TARGET_FILL_SIZE + oscillate);
				}
			}
		} else if (m_updateRemove) {
			for (int i = 0; i < m_floodParts.Count; ++i) {
				m_floodParts [i].size = new Vector2 (m_floodParts [i].size.x, m_floodParts [i].size.y - FILL_SPEED * GameTime.delta);
				// Draining ends when the last part reaches zero, and any part that drops to or
				// below zero is clamped to exactly 0.
				m_updateRemove = m_floodParts [i].size.y > 0f;
				if (m_updateRemove == false) {
					m_floodParts [i].size = new Vector2 (m_floodParts [i].size.x, 0f);
				}
			}
			if (m_updateRemove) {
				m_floodDamager.boxCollider.size = new Vector2 (m_floodDamager.boxCollider.size.x, Mathf.Max (0f, m_floodDamager.boxCollider.size.y - FILL_SPEED * GameTime.delta));
				m_floodDamager.boxCollider.offset = new Vector2 (0f, m_floodDamager.boxCollider.size.y * 0.5f);
				m_bubbles.localScale = new Vector3 (1f, m_bubbles.localScale.y - FILL_SPEED * GameTime.delta, 1f);
				if (m_bubbles.localScale.y < 0f) {
					m_bubbles.localScale = new Vector3 (1f, 0f, 1f);
				}
				m_bubbles.localPosition = new Vector2 (0f, m_bubbles.localScale.y * 0.5f);
			} else {
				m_floodDamager.boxCollider.size = new Vector2 (m_floodDamager.boxCollider.size.x, 0f);
				m_bubbles.gameObject.SetActive (false);
			}
		}
	}

}
