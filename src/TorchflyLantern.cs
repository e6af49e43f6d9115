/*
 * Makes a lantern fire torch shots from one of its orbs on a repeating timer, with shot count and
 * pause set by upgrade level. update alternates a waiting phase and a recharge phase. Each time a
 * waiting phase ends it starts a volley, which shoot() spaces by DELAY_BETWEEN_SHOTS. After the
 * last shot of a volley, another random orb takes over and plays its charging animation.
 */
using UnityEngine;

public class TorchflyLantern : FireflyLantern
{
	public Bullet m_torchShotPrefab;

	public const float SHOOT_SPEED = 2f;
	public const float DELAY_BETWEEN_SHOTS = 0.5f;

	float m_shootDelay;
	float m_rechargeDelay;
	int m_numShots;
	bool m_recharging;

	float m_timer;

	float m_shootTimer;
	bool m_shooting;

	int m_shotsFired;

	Torchfly m_currentOrb;

	public override void applyFlashlight(GameDataEditor.GDEFlashlightData p_flashlightData, int p_upgradeLevel)
	{
		base.applyFlashlight(p_flashlightData, p_upgradeLevel);

		m_shootDelay = SHOOT_SPEED;

		// Levels 1 and 2 set identical values, and level 3 drops the recharge pause. Any other
		// level, including 0, fires two shots per volley with no recharge.
		if (m_upgradeLevel == 1)
		{
			m_rechargeDelay = 1.0f;
			m_numShots = 1;
		}
		else if (m_upgradeLevel == 2)
		{
			m_rechargeDelay = 1.0f;
			m_numShots = 1;
		}
		else if (m_upgradeLevel == 3)
		{
			m_rechargeDelay = 0.0f;
			m_numShots = 1;
		}
		else
		{
			m_rechargeDelay = 0.0f;
			m_numShots = 2;
		}
	}

	public override void OnEnterRoom()
	{
		base.OnEnterRoom();

		m_timer = m_shootDelay;
		m_recharging = false;
		m_currentOrb = m_orbs[Random.Range(0, m_orbs.Count)] as Torchfly;
	}

	public override void update(float p_deltaTime)
	{
		base.update(p_deltaTime);

		if (!m_gameController.currentRoom) return;

		m_timer -= p_deltaTime;

		// The timer alternates two phases: a volley starts when the shoot delay runs out, and the
		// recharge delay follows. Level 1 gives 2 + 1 = 3 seconds between volleys, and level 3
		// about 2.
		if (m_timer <= 0.0f)
		{
			if (m_recharging)
			{
				m_timer = m_shootDelay;
				m_recharging = false;
			}
			else
			{
				m_timer = m_rechargeDelay;
				m_recharging = true;

				m_shooting = true;
				// Zeroing the shot timer makes the first shot fire within this same update.
				m_shootTimer = 0.0f;
				m_shotsFired = 0;
			}
		}

		if (m_shooting)
		{
			// m_shootTimer is reset after each shot, so shots in a volley are spaced by
			// DELAY_BETWEEN_SHOTS.
			m_shootTimer -= p_deltaTime;

			if (m_shootTimer <= 0.0f)
			{
				shoot();
				m_shootTimer = DELAY_BETWEEN_SHOTS;

				m_shotsFired++;
				if (m_shotsFired >= m_numShots)
				{
					m_shooting = false;

					// change orb index and play chageup anim
					m_currentOrb.animator.Play("idle");
					// The next orb is drawn at random and may be the one that just fired.
					m_currentOrb = m_orbs[Random.Range(0, m_orbs.Count)] as Torchfly;
					m_currentOrb.animator.Play("charging");
				}
			}
		}
	}

	protected void shoot()
    {
        if (m_gameController.currentRoom)
        {
            Bullet shot = m_gameController.currentRoom.spawnProjectile<Bullet>(m_torchShotPrefab.gameObject, true);
            shot.sortingOrder = sortingOrder + 1;
			m_currentOrb.OnDidDamage(null);
			shot.position = m_currentOrb.position;
			// The direction runs from the lantern's center to the chosen orb, so shots fly outward
			// past it.
			shot.shootDefault(SHOOT_SPEED, (shot.position - this.center).normalized, false, false);
        }
    }
}
