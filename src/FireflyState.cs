/*
 * Runs a firefly familiar through spawn, following the player, bouncing around the room, and
 * despawn. Following and bouncing switch into each other every frame based on the familiar's
 * roomHasEnemies. Spawn and despawn advance on animation callbacks. While bouncing, the firefly
 * travels diagonally, reflects off whatever its circle cast hits on the bounce layer, and shows a
 * brief effect at each bounce.
 */
using UnityEngine;

public class FireflyState : FamiliarState {
	public FireflyFamiliar m_firefly;

	public FireflyState (Familiar p_familiar) : base (p_familiar) {
		m_firefly = p_familiar as FireflyFamiliar;
	}
}

public class FireflySpawnState : FireflyState {
	public FireflySpawnState (Familiar p_familiar) : base (p_familiar) {}

	public override void enter () {
		AudioController.Play ("GhostWorm-AuraSpawn");

		m_firefly.animator.PlayWithCallBack ("spawn", OnSpawn);
	}

	void OnSpawn () {
		m_firefly.animator.Play ("idle");
		m_firefly.changeState (FireflyFamiliar.State.FOLLOW_MOLLI);
	}
}

public class FireflyFollowMolliState : FireflyState {
	public FireflyFollowMolliState (Familiar p_familiar) : base (p_familiar) {}

	public override void update (float p_delta) {
		if (m_gameController.player == null) {
			return;
		}
		if (m_firefly.roomHasEnemies ()) {
			m_firefly.changeState (FireflyFamiliar.State.BOUNCE);
		} else {
			Vector2 molliPosition = m_firefly.getPositionNextToMolli ();
			
			if (Vector2.Distance (m_firefly.position, molliPosition) > 0.01f) {
				m_firefly.position = Vector2.MoveTowards (m_firefly.position, molliPosition, 3f * p_delta);
			}
		}
	}
}

public class FireflyBounceState : FireflyState {
	Transform m_lastHit;

	public Vector2 m_direction;

	public FireflyBounceState (Familiar p_familiar) : base (p_familiar) {}

	public override void enter () {
		m_lastHit = null;
		m_firefly.damager.active = true;
		// The integer range 0 to 3 picks one of the four diagonals. The vector is not normalized,
		// so the speed is about 1.41 units per second.
		int side = Random.Range (0, 4);

		if (side == 0) {
			m_direction = new Vector2 (1, 1);
		} else if (side == 1) {
			m_direction = new Vector2 (1, -1);
		} else if (side == 2) {
			m_direction = new Vector2 (-1, 1);
		} else if (side == 3) {
			m_direction = new Vector2 (-1, -1);
		}
	}

	public override void update (float p_delta) {
		var hit = Physics2D.CircleCast (m_firefly.m_circleCollider.transform.position, m_firefly.m_circleCollider.radius, m_direction, 1f * p_delta, m_firefly.m_bounceLayer);
		
		// Skipping the last surface hit stops the same contact from reflecting the direction again
		// on the next frame while still touching it.
		if (hit.transform != null && hit.transform != m_firefly.transform && hit.transform != m_lastHit) {
			m_lastHit = hit.transform;
			// For example, (1, -1) against a floor with normal (0, 1) becomes (1, 1).
			m_direction = Vector2.Reflect (m_direction, hit.normal);
			m_firefly.m_bounceEffect.gameObject.SetActive (true);
			m_firefly.m_bounceEffect.Play ("explode");
			AudioController.Play ("FloorDestroyed");

			// Hides the effect once its current animation has had time to play.
			DG.Tweening.DOVirtual.DelayedCall (m_firefly.m_bounceEffect.GetCurrentAnimationLength (), () => {
				m_firefly.m_bounceEffect.gameObject.SetActive (false);
			});
		} else {
			// A frame that bounces does not move; the new direction applies from the next frame.
			m_firefly.transform.Translate (1f * m_direction * p_delta);
		}

		if (!m_firefly.roomHasEnemies ()) {
			m_firefly.changeState (FireflyFamiliar.State.FOLLOW_MOLLI);
		}
	}
}

public class FireflyDespawnState : FireflyState {
	public FireflyDespawnState (Familiar p_familiar) : base (p_familiar) {}

	public override void enter () {
		AudioController.Play ("GhostWorm-Shoot");
		m_firefly.animator.PlayWithCallBack ("despawn", OnDespawn);
	}

	void OnDespawn () {
		m_firefly.destroy ();
	}
}
