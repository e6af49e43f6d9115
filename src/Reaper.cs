using UnityEngine;

/// <summary>
/// Familiar that trails behind the player and registers its own state objects; spawn and despawn
/// only switch to the matching state.
/// </summary>
public class Reaper : Familiar {
	public const float MOLLI_OFFSET_X = 0.75f;

	public enum State {
		SPAWN,
		FOLLOW_MOLLI,
		SPAWN_ATTACK,
		DESPAWN_WAIT,
		DESPAWN
	}

	public Transform m_attackSpawnPoint; // The spawn point for the attack
	public Bullet m_bulletPrefab;	// References the bullet prefab
	[HideInInspector]
	public Bullet currBullet;	// References the spawned bullet
	
    /// Creates a new Reaper object
    public Reaper() {
    }

	/// Initializes the familiar
	public override void initialize() {
		base.initialize();
		// Marked as cursed and its damager starts switched off until a state turns it on.
		m_cursedFamiliar = true;
		m_damager.gameObject.SetActive(false);
		// Animation runs on unscaled time, so it keeps playing when the game time scale is slowed
		// or paused.
		m_animator.mode = SpriteAnimationTimeMode.TIMESCALEINDEPENDENT;
		m_states.Add(State.SPAWN, new ReaperSpawnState(this));
		m_states.Add(State.FOLLOW_MOLLI, new ReaperFollowMolliState(this));
		m_states.Add(State.SPAWN_ATTACK, new ReaperSpawnAttackState(this));
		m_states.Add(State.DESPAWN_WAIT, new ReaperDespawnWaitState(this));
		m_states.Add(State.DESPAWN, new ReaperDespawnState(this));
	}

	/// Returns the offset point to follow the player
    public Vector2 getPlayerOffsetPoint() {
		// Y snaps to the floor the player is on rather than the player's own height.
		float targetY = m_gameController.currentRoom.getFloorYPos(m_player.getFloor());
		// Sits behind the player: with facing 1 and player x 2.0 the point is x 1.25; facing -1
		// gives 2.75.
		float targetX = m_player.position.x - MOLLI_OFFSET_X * m_player.facingDireciton;
		return new Vector2(targetX, targetY);
	}

	/// Spawns the familiar with custom behaviors
	public override void spawn() {
		changeState(State.SPAWN);
	}

	/// Despawns the familiar with custom behaviors
	public override void despawn() {
		changeState(State.DESPAWN);
	}
}
