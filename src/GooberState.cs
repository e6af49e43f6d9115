/*
 * Runs a goober familiar through a loop of think, run to a launch spot, jump and idle, after a
 * spawn animation and until a despawn animation destroys it. Think picks either a spot on a
 * neighbouring floor or an enemy's floor and position, and stores both the landing spot and the
 * spot to jump from on the goober. The jump is either a high leap timed by animation key frames,
 * which turns on damage and may spawn shock waves, or a short hop down. Idle waits a random delay
 * and thinks again only while the current CnC state lets entities update.
 */
using UnityEngine;
using DG.Tweening;

public class GooberState : FamiliarState {
	protected Goober m_goober;

	public GooberState (Familiar p_familiar) : base (p_familiar) {
		m_goober = p_familiar as Goober;
	}
}

public class GooberSpawnState : GooberState {
	public GooberSpawnState (Familiar p_familiar) : base (p_familiar) {}

	public override void enter () {
		AudioController.Play ("GooberSpawn");

		m_goober.animator.PlayWithCallBack("spawn", OnSpawn);
	}

	void OnSpawn () {
		m_goober.animator.Play ("idle");
		m_goober.changeState (Goober.State.THINK);
	}
}

public class GooberThinkState : GooberState {
	public GooberThinkState (Familiar p_familiar) : base (p_familiar) {
		
	}

	public override void enter () {
		// Snaps the goober onto its floor line so the jump-from spot shares that height.
		float floorY = m_gameController.currentRoom.getFloorYPos (m_goober.getFloor());
		m_goober.position = new Vector2 (m_goober.position.x, floorY);

		int floorIndex = m_goober.getFloor();
		Vector2 targetFloorPos = Vector2.zero;
		Vector2 targetSpot = Vector2.zero;
		Entity targetEntity = m_goober.getRandomEnemy ();

		if (targetEntity == null) {
			// With no enemy it moves one floor: up from floor 0, down from floor 3, otherwise a
			// random step up or down.
			if (floorIndex == 0) {
				floorIndex++;
			} else if (floorIndex == 3) {
				floorIndex--;
			} else {
				int floorStep = Random.Range (0, 2) > 0 ? 1 : -1;
				floorIndex += floorStep;
			}

			targetFloorPos = new Vector2 (Random.Range(-1.5f, 1.5f), m_gameController.currentRoom.getFloorYPos (floorIndex));
		} else {
			floorIndex = targetEntity.getFloor ();
			targetFloorPos = new Vector2 (targetEntity.position.x, m_gameController.currentRoom.getFloorYPos (floorIndex));
		}

		// Approaches a target at x ≥ 0 from the left and any other target from the right. Upward
		// jumps start 1.5 units away, others 0.3. For example, a target at (1, higher floor) gives
		// a launch spot at x = 1 - 1.5 = -0.5.
		int fromSide = targetFloorPos.x >= 0f ? -1 : 1;
		float sizeOffset = targetFloorPos.y > m_goober.position.y ? 1.5f : 0.3f;

		float xOffsetPos = targetFloorPos.x + sizeOffset * fromSide;
		targetSpot = new Vector2 (xOffsetPos, m_goober.position.y);

		m_goober.setJumpToSpot (targetFloorPos);
		m_goober.setJumpFromSpot (targetSpot);

		m_goober.changeState (Goober.State.RUN_TO_JUMP_FROM_SPOT);
	}

}

public class GooberRunToJumpFromSpot : GooberState {
	public GooberRunToJumpFromSpot (Familiar p_familiar) : base (p_familiar) {}

	public override void enter () {
		m_goober.animator.Play ("run");
	}

	public override void update (float p_delta) {
		Vector2 direction = (m_goober.m_jumpFromSpot - m_goober.position).normalized;
		// Mathf.Sign returns 1 for zero, so a spot straight above or below faces right.
		m_goober.scaleX = Mathf.Sign (direction.x);
		m_goober.body.AddForce (direction * m_goober.runSpeed);

		// Force is added every frame, and the goober is snapped onto the spot once within 0.01.
		if (Vector2.Distance (m_goober.position, m_goober.m_jumpFromSpot) <= 0.01f) {
			m_goober.position = m_goober.m_jumpFromSpot;

			if (m_goober.m_jumpToSpot.y > m_goober.m_jumpFromSpot.y) {
				AudioController.Play ("GooberAttack-Crouch-FX");
			}

			m_goober.changeState (Goober.State.JUMP);
		}
	}
}

public class GooberJumpState : GooberState {
	bool m_isHighJump;

	Sequence m_jumpTween;

	Vector2 m_jumpDirection;
	float m_jumpPushPower;

	bool m_spawnedShockWaves;
	
	public GooberJumpState (Familiar p_familiar) : base (p_familiar) {}

	public override void enter () {
		// Kill(true) completes any leftover tween first, so a previous jump is not still running
		// when the next starts.
		if (m_jumpTween != null && m_jumpTween.IsActive ()) {
			m_jumpTween.Kill (true);
		}
		m_jumpPushPower = 3f;
		m_jumpDirection = (m_goober.m_jumpToSpot - m_goober.m_jumpFromSpot).normalized;
		m_goober.scaleX = Mathf.Sign (m_jumpDirection.x);
		m_isHighJump = m_goober.m_jumpToSpot.y > m_goober.m_jumpFromSpot.y;

		if (m_isHighJump) {
			doHighJump ();
		} else {
			doJumpDown ();
		}
	}

	void doHighJump () {
		m_goober.animator.playFrom = 0;
		m_goober.animator.PlayWithOnKeyFrameEvent("attack", frame => {
			// Key frames: damage turns on at 12 and the 0.48 s tween starts at 16. Shock waves
			// spawn at 24. At 25 damage turns off, the tween is forced to its end and a push is
			// applied. Idle starts at 27.
			if (frame == 12) {
				m_goober.damager.active = true;
			}
			if (frame == 16) {
				m_jumpTween = m_goober.transform.DOJump (m_goober.m_jumpToSpot, 1f, 1, .48f).SetEase (Ease.Linear);
				AudioController.Play ("GooberAttack-Lunge-FX");
			}
			if (frame == 24 && m_goober.useShockWaves) {
				m_goober.spawnShockWaves ();
			}
			if (frame == 25) {
				m_goober.damager.active = false;
				m_jumpTween.Kill (true);
				m_goober.body.AddForce (m_jumpDirection * m_jumpPushPower, ForceMode2D.Impulse);
			}
			if (frame == 27) {
				m_goober.changeState (Goober.State.IDLE);
			}
		});
	}

	void doJumpDown () {
		AudioController.Play ("GooberBark");
		m_jumpTween = m_goober.transform.DOJump (m_goober.m_jumpToSpot, .5f, 1, .24f).SetEase (Ease.Linear);

		// Hops down start the attack animation at frame 24, so only its landing frames play. The
		// offset is reset to 0 once the play has been started.
		m_goober.animator.playFrom = 24;
		m_goober.animator.PlayWithOnKeyFrameEvent("attack", frame => {
			if (frame == 27) {
				m_goober.animator.Play ("idle");
				// A short squash on landing.
				m_goober.transform.DOPunchScale (new Vector3 (1f, -1f, 0f) * 0.3f, 0.25f, 4);
				m_goober.changeState (Goober.State.IDLE);

				if (m_goober.useShockWaves) {
					m_goober.spawnShockWaves ();
				}
			}
		});
		m_goober.animator.playFrom = 0;
	}
}

public class GooberIdleState : GooberState {
	float m_idleDelay;
	float m_timer;
	
	public GooberIdleState (Familiar p_familiar) : base (p_familiar) {}

	public override void enter () {
		m_goober.animator.playFrom = 0;
		m_goober.animator.Play ("idle");
		m_timer = 0f;
		m_idleDelay = Random.Range (m_goober.minIdleDelay, m_goober.maxIdleDelay);
	}

	public override void update (float p_delta) {
		m_timer += p_delta;

		// Once the delay has passed, it checks every frame, so thinking resumes as soon as
		// updateEntities is true.
		if (m_timer >= m_idleDelay) {
			CnCState state = m_stateController.getState() as CnCState;
			if (state.updateEntities == true) {
				m_goober.changeState (Goober.State.THINK);
			}
		}
	}
}

public class GooberDespawnState : GooberState {
	public GooberDespawnState (Familiar p_familiar) : base (p_familiar) {}

	public override void enter () {
		m_goober.animator.PlayWithCallBack ("despawn", OnDespawn);
	}

	void OnDespawn () {
		m_goober.destroy ();
	}
}
