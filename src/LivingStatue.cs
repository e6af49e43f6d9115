/*
 * Statue enemy that stays invisible until woken, then fires bullets at the player on command. When
 * told to sleep, it fades out and explodes any bullets that are still live. Each shot is paced by
 * the shoot animation's key frames, and a pending sleep waits until the current shot has finished.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class LivingStatue : Entity {
	public const float SLEEP_DELAY = 1f;

	public GameObject m_lightSource;
	public Bullet m_bullet;

	private float m_sleepTimer;
	private bool m_wantsSleep;
	private bool m_shooting;
	private List<Bullet> m_bullets;

	public override void initialize() {
		base.initialize ();

		m_sleepTimer = SLEEP_DELAY;
		m_renderer.enabled = false;
		m_bullets = new List<Bullet> ();
		// Faces toward the room centre: a statue to the right of x = 0 gets scaleX -1.
		scaleX = (position.x > 0f) ? -1 : 1;
	}

	protected override void createShadow() {
	}

	public override void update (float p_deltaTime)
	{
		base.update (p_deltaTime);

		// The sleep countdown pauses while m_shooting is true, so a shot in progress completes
		// before the statue deactivates.
		if (m_wantsSleep && !m_shooting) {
			m_sleepTimer -= p_deltaTime;
			if (m_sleepTimer <= 0f) {
				m_wantsSleep = false;
				m_sleepTimer = SLEEP_DELAY;
				m_animator.Play ("deactivate");
				m_renderer.DOFade (0f, 0.5f);
				m_lightSource.SetActive (false);
				for (int i = 0; i < m_bullets.Count; i++) {
					if (m_bullets [i] != null && m_bullets [i].m_active) {
						m_bullets [i].explode ();
					}
				}
				m_bullets.Clear ();
			}
		}
	}

	public void wake() {
		m_wantsSleep = false;
		if (!m_renderer.enabled) {
			m_renderer.enabled = true;
			m_renderer.color = new Color (1f, 1f, 1f, 0f);
			m_renderer.DOFade (1f, 0.5f);
			m_lightSource.SetActive (true);
			m_animator.PlayWithCallBack ("activate", OnWake);
		} else {
			m_animator.Play ("idle");
		}
	}

	void OnWake() {
		m_animator.Play ("idle");
	}

	public void shoot() {
		m_shooting = true;
		m_animator.PlayWithOnKeyFrameEvent ("shoot", OnShoot);
	}

	/// <summary>
	/// Key frame 5 fires at the player's current position at speed 0.5; key frame 8 ends the shot
	/// and returns the statue to idle.
	/// </summary>
	void OnShoot(int frame) {
		if (frame == 5) {
			shootBulletAtTarget (m_player.position);
		}
		if (frame == 8) {
			m_shooting = false;
			m_animator.Play ("idle");
		}
	}

	void shootBulletAtTarget(Vector2 p_target) {
		AudioController.Play ("FireSpirit-SpiralProj");
		Bullet bullet = m_gameController.currentRoom.spawnProjectile<Bullet>(m_bullet.gameObject, true);
		bullet.position = position;
		bullet.shootDefault (0.5f, (p_target - position).normalized, false, false);
		m_bullets.Add (bullet);
	}

	public void sleep() {
		m_wantsSleep = true;
		m_sleepTimer = SLEEP_DELAY;
	}

}
