/*
 * A scripted intro for the Phantom King boss plays a fixed attack pattern. It first fires four
 * candy bullets diagonally, then turns on three red laser columns one at a time. initialize
 * creates the lasers, so it must run before the playSequence coroutine. A bullet counter,
 * decremented by each explosion callback, makes the sequence wait until all bullets have burst
 * before the lasers start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PhantomKingIntroEntity : Entity {

	public const float PROJECTILE_FIRE_DELAY_SLOW = 1.2f;
	public const float LASER_SPAWN_DELAY = 0.18f;
	public const float DELAY_BEFORE_NEXT_LASER = 2f;

	public LaserColumn m_redLaserPrefab;
	public Bullet m_candyBullet;

	/// <summary>
	/// Indexed by spawn order: 0 at x 1.5, 1 at x 0, 2 at x -1.5.
	/// </summary>
	private List<LaserColumn> m_redLasers;
	/// <summary>
	/// Counts bullets that have not exploded yet; playSequence waits for it to reach zero.
	/// </summary>
	private int m_bulletCount;

	public override void initialize() {

		base.initialize();

		setupLasers();
	}
	public IEnumerator playSequence() {

		AudioController.Play("PhantomKing-AttackVoice");
		m_animator.PlayWithCallBack("fire-no-close", OnAfterAnimation);
		yield return new WaitForSeconds(PROJECTILE_FIRE_DELAY_SLOW);
		// The count is set before firing, so every explosion callback decrements from 4.
		m_bulletCount = 4;
		FireProjectile();
		while (m_bulletCount > 0) {
			yield return null;
		}
		yield return new WaitForSeconds(0.5f);

		AudioController.Play("PhantomKing-AttackVoice");
		m_animator.PlayWithCallBack("fire-no-blink", OnAfterAnimation);
		yield return new WaitForSeconds(LASER_SPAWN_DELAY);
		// Lasers fire in the order left (-1.5), right (1.5), then center (0), each
		// LASER_SPAWN_DELAY after its fire animation starts.
		m_redLasers[2].activate();

		yield return new WaitForSeconds(DELAY_BEFORE_NEXT_LASER);

		//Sound: monster laugh
		AudioController.Play("PhantomKing-AttackVoice");
		m_animator.PlayWithCallBack("fire-no-blink", OnAfterAnimation);
		yield return new WaitForSeconds(LASER_SPAWN_DELAY);
		m_redLasers[0].activate();
		// The laugh loop is stopped by hand after 3 seconds.
		AudioController.Play("PhantomKing-Laugh-Loop");
		yield return new WaitForSeconds(3f);
		AudioController.Stop("PhantomKing-Laugh-Loop");

		AudioController.Play("PhantomKing-AttackVoice");
		m_animator.PlayWithCallBack("fire-no-blink", OnAfterAnimation);
		yield return new WaitForSeconds(LASER_SPAWN_DELAY);
		m_redLasers[1].activate();
	}
	/// <summary>
	/// Fires one bullet from the boss's position along each diagonal, (1,1), (-1,1), (-1,-1) and
	/// (1,-1), each hooked to OnBulletExploded.
	/// </summary>
	private void FireProjectile() {

		AudioController.Play("PhantomKing-ShootProjectile");
		var room = m_gameController.currentRoom;
		Bullet bullet;
		
		bullet = room.spawnProjectile<Bullet>(m_candyBullet.gameObject);
		bullet.position = position;
		bullet.overrideUpdate = true;
		bullet.explodeAction += OnBulletExploded;
		bullet.shootDefault(1f, new Vector2(1, 1));
		
		bullet = room.spawnProjectile<Bullet>(m_candyBullet.gameObject);
		bullet.position = position;
		bullet.overrideUpdate = true;
		bullet.explodeAction += OnBulletExploded;
		bullet.shootDefault(1f, new Vector2(-1, 1));
		
		bullet = room.spawnProjectile<Bullet>(m_candyBullet.gameObject);
		bullet.position = position;
		bullet.overrideUpdate = true;
		bullet.explodeAction += OnBulletExploded;
		bullet.shootDefault(1f, new Vector2(-1, -1));
		
		bullet = room.spawnProjectile<Bullet>(m_candyBullet.gameObject);
		bullet.position = position;
		bullet.overrideUpdate = true;
		bullet.explodeAction += OnBulletExploded;
		bullet.shootDefault(1f, new Vector2(1, -1));
	}

	private void OnAfterAnimation() {
		m_animator.Play("idle-loop");
	}
	/// <summary>
	/// Shakes the screen on each burst and lets playSequence move on once all four have burst.
	/// </summary>
	private void OnBulletExploded() {
		m_effectsController.ScreenShake(1f);
		m_bulletCount--;
	}

	private void setupLasers() {

		m_redLasers = new List<LaserColumn>();

		var room = m_gameController.currentRoom;
		var laser = room.spawnEntity(m_redLaserPrefab, false);
		laser.position = new Vector2(1.5f, 0f);
		m_redLasers.Add(laser);

		laser = room.spawnEntity(m_redLaserPrefab, false);
		laser.position = new Vector2(0f, 0f);
		m_redLasers.Add(laser);

		laser = room.spawnEntity(m_redLaserPrefab, false);
		laser.position = new Vector2(-1.5f, 0f);
		m_redLasers.Add(laser);
	}
}
