/*
 * Darkens a PhantomKingRoom for the length of a wave and, while entities are updating, fires a
 * horizontal bullet along a random floor every SPAWN_BULLET_AFTER_UNITS of accumulated
 * GameTime.delta. initialize must run before OnWaveStart, because OnWaveStart uses the cached
 * room. OnWaveStart creates the bullet list that OnWaveEnd later explodes and drops.
 */
using UnityEngine;
using System.Collections.Generic;

public class DarkenRoomWaveEvent : WaveEventBehaviour {
	public const float BULLET_SPEED = 1f;
	public const float SPAWN_BULLET_AFTER_UNITS = 4f;

	private bool m_updateShooting;
	private PhantomKingRoom m_room;
	private int m_lastFloorIndex;
	private List<Bullet> m_bullets;
	private int m_shootCount;
	private float m_bulletSpawnTimer;
	private float m_bulletSpawnDelay;

	public Bullet m_bullet;

	public override void initialize(Wave p_wave) {
		base.initialize (p_wave);

		m_room = (m_gameController.currentRoom as PhantomKingRoom);
		m_bulletSpawnDelay = SPAWN_BULLET_AFTER_UNITS;
		m_bulletSpawnTimer = 0f;
		m_updateShooting = false;
		m_shootCount = 0;
		m_lastFloorIndex = 0;
	}

	public override void OnWaveStart ()
	{
		base.OnWaveStart ();

		m_bulletSpawnTimer = 0f;
		m_updateShooting = true;
		m_room.darkenRoom(true, true);
		m_bullets = new List<Bullet>();
	}

	void Update() {
		if (m_updateShooting == false) {
			return;
		}

		CnCState cncState = m_stateController.getState () as CnCState;
		if (!cncState.updateEntities) {
			return;
		}

		m_bulletSpawnTimer += GameTime.delta;
		if (m_bulletSpawnTimer >= m_bulletSpawnDelay) {
			m_bulletSpawnTimer = 0f;
			shoot ();
			++m_shootCount;
		}
	}

	private void shoot() {
		int floorIndex = m_lastFloorIndex;
		// Rerolls until the floor differs from the previous shot, so two shots in a row never
		// share a floor; since m_lastFloorIndex starts at 0, the first shot lands on floor 1, 2 or
		// 3.
		while (floorIndex == m_lastFloorIndex) {
			floorIndex = Random.Range (0, 4);
		}
		m_lastFloorIndex = floorIndex;

		// Even shot counts start at x = -2.5 and travel right, and odd ones start at x = 2.5 and
		// travel left, so bullets alternate sides.
		Vector2 shootDir = (m_shootCount % 2 == 0) ? Vector2.right : Vector2.left;

		Bullet bullet = m_gameController.currentRoom.spawnProjectile<Bullet> (m_bullet.gameObject, true);
		bullet.position = new Vector2 (2.5f * -shootDir.x, m_room.getFloorYPos(m_lastFloorIndex));
		bullet.shootDefault (BULLET_SPEED, shootDir, false, false);
		m_bullets.Add (bullet);
	}

	public override void OnWaveEnd ()
	{
		base.OnWaveEnd ();

		m_updateShooting = false;
		m_room.lightenRoom ();

		for (int i = 0; i < m_bullets.Count; i++) {
			m_bullets [i].explode ();
		}
		m_bullets = null;
	}

}
