/*
 * Olly, a familiar that follows Molli, runs on a small state machine whose five states are
 * registered in initialize and chosen through changeState. Update advances the states itself only
 * in certain cases: the move-to-cower state while the game controller is in GAME_CONTINUE, and the
 * spawn and despawn states whenever it is not in GAME_UPDATE. The move-to-cower state can ask for
 * a despawn through a flag, so a despawn request does not cut its movement short.
 */
using UnityEngine;

public class OllyFamiliar : Familiar {

	public const float MOLLI_OFFSET_X = 0.75f;
	public float m_speed;
	public float m_jumpSpeed;
	public float m_fallSpeed;

	public enum State {
		SPAWN,
		FOLLOW_MOLLI,
		MOVE_TO_COWER,
		COWER,
		DESPAWN
	}

	/// <summary>
	/// Builds the state table, so it must run before spawn or despawn look up states by key.
	/// </summary>
	public override void initialize() {
		
		base.initialize();
		m_damager.gameObject.SetActive(false);
		m_animator.mode = SpriteAnimationTimeMode.TIMESCALEINDEPENDENT;

		m_states.Add(State.SPAWN, new OllySpawnState(this));
		m_states.Add(State.MOVE_TO_COWER, new OllyMoveToCowerPositionState(this));
		m_states.Add(State.COWER, new OllyCowerState(this));
		m_states.Add(State.DESPAWN, new OllyDespawnState(this));
		m_states.Add(State.FOLLOW_MOLLI, new OllyFollowMolliState(this));
	}
	/// <summary>
	/// Finds the point behind the player on the current floor; for a player at x 3 with a facing
	/// value of 1, x is 3 - 0.75 = 2.25.
	/// </summary>
	public Vector2 getPlayerOffsetPoint() {

		var y = m_gameController.currentRoom.getFloorYPos(m_player.getFloor());
		var x = m_player.position.x - MOLLI_OFFSET_X * m_player.facingDireciton;

		return new Vector2(x, y);
	}

	protected override void Update() {
		base.Update();

		// The move-to-cower state is ticked in GAME_CONTINUE, before the GAME_UPDATE return below.
		if (m_stateController.currentState.Equals(StateDefinition.GAME_CONTINUE) && m_currentState.Equals(State.MOVE_TO_COWER)) {
			
			m_states[m_currentState].update(Time.deltaTime);
		}
		if (m_stateController.currentState.Equals(StateDefinition.GAME_UPDATE)) {
			return;
		}
		if (m_currentState != null) {
			if (m_currentState.Equals(State.SPAWN) || m_currentState.Equals(State.DESPAWN)) {
				m_states[m_currentState].update(Time.deltaTime);
			}
		}
	}
	public override void spawn() {
		changeState(State.SPAWN);
	}
	public override void despawn() {
		
		if (m_currentState == null) {
			changeState(State.DESPAWN);
		}

		// While moving to cower, the state only gets its m_despawn flag set instead of an
		// immediate switch to DESPAWN.
		if (m_currentState.Equals((State.MOVE_TO_COWER))) {
			((OllyMoveToCowerPositionState)m_states[m_currentState]).m_despawn = true;
		}
		else {
			changeState(State.DESPAWN);
		}
	}
}
