using System;
using UnityEngine;

/// <summary>
/// Enemy that teleports around and hands out a gift when killed, not when the player dies.
/// </summary>
public class GhostGift : SmartEnemyEntity {
	public enum State {
		SPAWN,
		TELEPORT_IN,
		MOVE,
		TELEPORT_OUT,
		DESPAWN
	}
	
	[HideInInspector]
	public int lastDir;
	[HideInInspector]
	public bool giveGift;
	
	/// Creates a new GhostGift object
    public GhostGift() { }


	/// Initializes the GhostGift
	public override void initialize() {
		base.initialize();
		
		// Gives no pickups and does not turn to face the player when it dies.
		m_spawnsPickups = false;
        m_facePlayerOnDeath = false;

		// Setup the EnemyStates
		m_states.Add(State.SPAWN, new GhostGiftSpawnState(this));
		m_states.Add(State.TELEPORT_IN, new GhostGiftTeleportInState(this));
		m_states.Add(State.MOVE, new GhostGiftMoveState(this));
		m_states.Add(State.TELEPORT_OUT, new GhostGiftTeleportOutState(this));
		m_states.Add(State.DESPAWN, new GhostGiftDespawnState(this));

		// Set initial state
		changeState(State.TELEPORT_IN);
	}
	
	/// Handles the updating of the enemy
    protected override void Update () {
        base.Update ();

        // The plain entity update runs only during the spawn state, on top of the state update.
        if(m_currentState != null && m_currentState.Equals(State.SPAWN)) {
            base.update(Time.deltaTime);
        }
	}
	
	/// Handles the entities on damaged logic
	public override void OnDamaged(DamageInfo p_damageInfo, Entity p_entity) {
		base.OnDamaged(p_damageInfo, p_entity);
		// Any hit that does not kill sends it teleporting away.
		changeState(State.TELEPORT_OUT);
	}
	
	/// Handles the entities death
	public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity) {
		// Death skips the shared enemy death handling and just despawns with the gift flag set.
		this.giveGift = true;
        changeState(State.DESPAWN);
	}
	
	/// Called when the player dies
	protected override void OnPlayerDeath() {
		base.OnPlayerDeath();
		this.giveGift = false;
		changeState(State.DESPAWN);
	}
}
