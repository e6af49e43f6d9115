/*
 * Drives a bat familiar through spawn, following the player, moving to a floor start point, a
 * sweeping attack, and despawn. Each state changes state by calling changeState on the bat with a
 * Boobat.State value. Spawn, attack-end and despawn wait for animation callbacks before moving on.
 * While the room has enemies or a boss, the bat loops between moving to a floor and attacking;
 * once none remain, it returns to following. Treasure rooms always count as having no enemies.
 */
using UnityEngine;
using DG.Tweening;

public class BoobatState : FamiliarState {
	public Boobat m_bat;

	public BoobatState (Familiar p_familiar) : base(p_familiar) {
		// Null when the familiar is not a Boobat, since the cast uses as.
		m_bat = p_familiar as Boobat;
	}
}

public class BoobatSpawnState : BoobatState {
	public BoobatSpawnState (Familiar p_familiar) : base (p_familiar) {}

	public override void enter () {
		AudioController.Play ("GooberSpawn");

		// OnSpawn runs only when the spawn animation ends, so the bat stays put until then.
		m_bat.animator.PlayWithCallBack ("spawn", OnSpawn);
	}

	void OnSpawn () {
		m_bat.animator.Play ("idle");
		m_bat.changeState (Boobat.State.FOLLOW_MOLLI);
	}
}

public class BoobatFollowMolliState : BoobatState {
	public const float SPEED = 4f;

	bool m_isTreasureRoom;

	public BoobatFollowMolliState (Familiar p_familiar) : base(p_familiar) {}

	public override void enter () {
		m_isTreasureRoom = m_gameController.currentRoom is TreasureRoom;
	}

	public override void update (float p_delta) {
		if (m_gameController.player == null) {
			return;
		}
		Vector2 molliPosition = m_bat.getPositionNextToMolli ();

		if (Vector2.Distance (m_bat.position, molliPosition) > 0.01f) {
			// Faces left when the target is to the left, right otherwise.
			m_bat.scaleX = m_bat.position.x > molliPosition.x ? -1 : 1;

			m_bat.position = Vector2.MoveTowards (m_bat.position, molliPosition, 4f * p_delta);
		}

		// Checked every frame, even while still moving, so the bat leaves for a floor as soon as
		// enemies appear.
		if (roomHasEnemies ()) {
			m_bat.changeState (Boobat.State.MOVE_TO_FLOOR);
		}
	}

	bool roomHasEnemies () {
		if (m_isTreasureRoom) {
			return false;
		} else {
			var room = m_gameController.currentRoom as NormalRoom;
			return room.getEnemyCount () > 0 || room.boss != null;
		}
	}
}

public class BoobatMoveToFloorState : BoobatState {
	public const float SIDE_X = 2f;

	bool m_isTreasureRoom;

	Vector2 m_attackStartPos;

	public BoobatMoveToFloorState (Familiar p_familiar) : base (p_familiar) {}

	public override void enter () {
		m_bat.animator.Play ("idle");

		m_isTreasureRoom = m_gameController.currentRoom is TreasureRoom;

		if (roomHasEnemies ()) {
			// The integer Random.Range excludes its upper bound, so this gives 0 or 1, mapped to
			// -1 or 1. The start point is x = -2 or 2, just below the chosen floor's line.
			float side = Random.Range(0, 2) > 0 ? 1 : -1;
			float floorYPos = getAttackStartYPosition () - 0.1f;

			m_attackStartPos = new Vector2 (SIDE_X * side, floorYPos);
		} else {
			m_bat.changeState (Boobat.State.FOLLOW_MOLLI);
		}
	}

	public override void update (float p_delta) {
		m_bat.scaleX = m_bat.position.x > m_attackStartPos.x ? -1 : 1;
		m_bat.position = Vector2.MoveTowards (m_bat.position, m_attackStartPos, m_bat.moveToAttackPositionSpeed * p_delta);

		if (Vector2.Distance (m_bat.position, m_attackStartPos) <= 0.01f) {
			m_bat.changeState (Boobat.State.ATTACK);
		}
	}

	float getAttackStartYPosition () {
		var room = m_gameController.currentRoom as NormalRoom;
		int prevFLoor = m_bat.getFloor ();
		int floorIndex = prevFLoor;

		// Redraws until the floor differs from the bat's current one. For example, from floor 2
		// only 0, 1 or 3 ends the loop, so the bat always changes floor.
		while (prevFLoor == floorIndex) {
			floorIndex = Random.Range (0, 4);
		}
		
		return m_gameController.currentRoom.getFloorYPos(floorIndex);
	}

	bool roomHasEnemies () {
		if (m_isTreasureRoom) {
			return false;
		} else {
			var room = m_gameController.currentRoom as NormalRoom;
			return room.getEnemyCount () > 0 || room.boss != null;
		}
	}
}

public class BoobatAttackState : BoobatState {
	public const float SIDE_X = 2f;

	bool m_attack;

	Vector2 m_targetPosition;

	public BoobatAttackState (Familiar p_familiar) : base (p_familiar) {}

	public override void enter () {
		m_attack = false;
		m_bat.scaleX = m_bat.position.x > 0f ? -1 : 1;
		m_bat.animator.PlayWithCallBack ("attack-start", OnAttackStart);

		// From level 2 up, the bat sweeps across to the opposite side, so x = 2 goes to -2. At
		// level 1 it stops at the centre, x = 0.
		if (m_bat.level > 1) {
			m_targetPosition = new Vector2 (m_bat.position.x > 0f ? -SIDE_X : SIDE_X, m_bat.position.y);
		} else {
			m_targetPosition = new Vector2 (0f, m_bat.position.y);
		}
		// At level 1 the target x is 0, so the side is recorded as -1.
		m_bat.currAttackSide = m_targetPosition.x > 0f ? 1 : -1;

		m_bat.attackStart ();
	}

	public override void update (float p_delta) {
		// Movement waits for OnAttackStart, which the attack-start animation triggers.
		if (m_attack) {
			m_bat.position = Vector2.MoveTowards (m_bat.position, m_targetPosition, m_bat.attackSpeed * p_delta);

			if (Vector2.Distance (m_bat.position, m_targetPosition) <= 0.01f) {
				m_attack = false;
				m_bat.damager.active = false;
				m_effectsController.ScreenShake (1f);
				m_bat.animator.PlayWithCallBack ("attack-end", OnAttackEnd);
			}

			// Fire pillars update on every moving frame, including the frame that arrives.
			if (m_bat.layFirePillars) {
				m_bat.updateFirePillars (p_delta);
			}
		}
	}

	#region Invokes
		public void OnAttackStart () {
			AudioController.Play ("BatAttack");
			m_attack = true;
			m_bat.damager.active = true;
			m_bat.animator.Play ("attack");
		}

		void OnAttackEnd () {
			m_bat.animator.Play ("idle");
			// Returns to picking a new floor, which in turn falls back to following once the room
			// is clear.
			m_bat.changeState (Boobat.State.MOVE_TO_FLOOR);
		}
	#endregion
}

public class BoobatDespawnState : BoobatState {
	public BoobatDespawnState (Familiar p_familiar) : base (p_familiar) {}

	public override void enter () {
		m_bat.animator.PlayWithCallBack ("despawn", OnDespawn);
	}

	void OnDespawn() {
		m_bat.destroy ();
	}
}
