/*
 * Drives an enemy that plays a spawn clip with its damager off, then walks left or right at
 * m_speed and reverses at x = ±2. It plays a turn clip before flipping its sprite. initialize
 * picks a random start direction and facing. OnAfterSpawn runs when the spawn clip ends; it
 * enables damage and clears m_spawning so updateFollow starts moving the enemy.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Skeleton : EnemyEntity {
	[Header("Follow")]
	[SerializeField] private float m_speed = 1f;

	private bool m_turning;
	private bool m_spawning;
	private float m_minDelayBeforeSelectingRandomDirection = 2f;
	private float m_maxDelayBeforeSelectingRandomDirection = 4f;
	private float m_randomDirectionTimer;
	private Vector2 m_lastDirection;

	public override void initialize() {
		base.initialize();

        m_spawning = true;
        m_damager.active = false;
        m_hitBox.active = true;
		AudioController.Play("Spawn-Other");

		m_animator.PlayWithCallBack("spawn", OnAfterSpawn);

		// Random.Range(0, 2) with ints returns 0 or 1, so each side has an even chance.
		m_lastDirection = Random.Range(0, 2) > 0 ? Vector2.right : Vector2.left;

        if (m_lastDirection.x > 0) {
			m_renderer.transform.localScale = new Vector2(1f, 1f);
        } else {
            m_renderer.transform.localScale = new Vector2(-1f, 1f);
        }
	}

    private void OnAfterSpawn() {
        if (!m_active) return;

        m_animator.Play("move");
		m_damager.active = true;
		m_spawning = false;
	}

	public override void update(float p_deltaTime) {
		if (m_active) {
			updateFollow(p_deltaTime);
		}
	}

	private void updateFollow(float p_deltaTime) {
		if (m_spawning) return; 

		Vector2 direction = m_lastDirection;

		if (this.position.x >= 2f) {
			direction = Vector2.left;
		}

        if (this.position.x <= -2f) {
            direction = Vector2.right;
        }

        this.transform.Translate(direction * m_speed * p_deltaTime);

        // The turn clip's callback flips the renderer to face the new direction and resumes
        // 'move'. Until then, m_turning holds off the fallback replay of 'move' below.
        if (m_lastDirection != direction) {
			m_turning = true;

			m_animator.PlayWithCallBack("turn", () => {
				m_turning = false;

				if (direction.x > 0) {
					m_renderer.transform.localScale = new Vector2(1f, 1f);
				} else {
					m_renderer.transform.localScale = new Vector2(-1f, 1f);
				}

				m_animator.Play("move");
			});
		}

		if (!m_turning && !m_animator.currentAnimationName.Equals("move")) {
			m_animator.Play("move");
		}

		m_lastDirection = direction;
	}
}
