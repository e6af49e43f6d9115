/*
 * Drives an enemy that spawns with its damager off and then wanders between x = ±2. Every few
 * seconds it picks a new random direction or sometimes stops. It can also drop to the floor below.
 * update sends each frame to updateFalling or updateFollow, depending on m_isFalling.
 * fallToNextFloor starts a fall, and the 'land' clip's callback ends it. The turn and
 * 'change-direction' clips gate when 'move' and 'idle' are replayed.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class Slime : EnemyEntity {
        
	[SerializeField]
	[Header("Follow")]
	public float m_speed = 1f;
    public float m_fallSpeed = 5f;

    protected bool m_isTurning;
	protected bool m_isSpawning;
	protected bool m_isFalling;
	protected float m_fallToHeight;
	protected float m_minDelayBeforeSelectingRandomDirection = 2f;
    protected float m_maxDelayBeforeSelectingRandomDirection = 4f;
	protected float m_randomDirectionTimer;
	protected Vector2 m_lastDirection;

	public override void initialize() {
		base.initialize();

		m_isTurning = false;
		m_isSpawning = true;
		m_damager.active = false;
		m_hitBox.active = true;
		AudioController.Play("Spawn-Other");

		m_animator.PlayWithCallBack("spawn", () => {
            if (!m_active) return; 
            m_damager.active = true;
			m_isSpawning = false;
		});
	}

	public override void update(float p_deltaTime) {
		if (m_active) {
			if (m_isFalling) {
				updateFalling(p_deltaTime);
			} else {
				updateFollow(p_deltaTime);
			}
		}
	}

	/// <summary>
	/// Targets the floor one below getFloor and turns the hit box off for the fall; updateFalling
	/// turns it back on at landing.
	/// </summary>
	public override void fallToNextFloor() {
		m_isFalling = true;

		int targetFloor = this.getFloor() - 1;
        m_fallToHeight = m_gameController.currentRoom.getFloorYPos(targetFloor);

		m_animator.Play("fall");
		m_hitBox.active = false;
	}

	private void updateFalling(float p_deltaTime) {
        // Moves down at m_fallSpeed until at or below the target height, then snaps to that height
        // once. Checking for 'land' keeps the landing from restarting every frame while that clip
        // plays.
        if (this.position.y > m_fallToHeight) {
			transform.Translate(Vector2.down * m_fallSpeed * p_deltaTime);
		} else if (!m_animator.currentAnimationName.Equals("land")) {
		    // LAND
            m_hitBox.active = true;
            this.position = new Vector2(this.position.x, m_fallToHeight);
            m_animator.PlayWithCallBack("land", () => {
                m_isFalling = false;
            });
		}
    }

	protected virtual void updateFollow(float p_deltaTime) {
		if (m_isSpawning || m_isFalling) return; 

		Vector2 direction = m_lastDirection;
        
        // m_randomDirectionTimer starts at zero, so the first update after spawning picks a
        // direction at once.
        m_randomDirectionTimer -= p_deltaTime;

        if (m_randomDirectionTimer <= 0) {
			float random = Random.Range(0, 2);
			direction = random > 0 ? Vector2.right : Vector2.left;
			m_randomDirectionTimer = Random.Range(m_minDelayBeforeSelectingRandomDirection, m_maxDelayBeforeSelectingRandomDirection);

			// Random.Range(0, 20) gives 0 to 19, so one pick in 20 stops the slime until the timer
			// runs out again. The ±2 limits below still override the stop.
			int stopRandomly = Random.Range(0, 20);
			if (stopRandomly == 0) {
				direction = Vector2.zero;
			}
		}

		if (this.position.x >= 2f) {
			direction = Vector2.left;
		}

		if (this.position.x <= -2f) {
			direction = Vector2.right;
		}
		
        this.transform.Translate(direction * m_speed * p_deltaTime);

        if (direction != Vector2.zero && m_lastDirection != direction) {
			m_isTurning = true;

			m_animator.PlayWithCallBack("change-direction", () => {
				if (!m_active) return;
				
				m_isTurning = false;
				m_animator.Play("move");
			});
		}

		if (direction != Vector2.zero && !m_isTurning) {
			if (!m_animator.currentAnimationName.Equals("move")) {
				m_animator.Play("move");
			}

            if (direction.x > 0) {
                this.scaleX = -1f;
            } else {
                this.scaleX = 1f;
            }            
        } else if (!m_isTurning && !m_animator.currentAnimationName.Equals("idle")) {
			m_animator.Play("idle");
		}

		m_lastDirection = direction;
	}
}
