using UnityEngine;

/// <summary>
/// Familiar firefly: it waits beside the player while the room is clear and bounces around the
/// room, hurting enemies, while there are any. Not the Firefly of the lantern flashlights.
/// </summary>
public class FireflyFamiliar : Familiar
{
	public const float MOLLI_OFFSET_X = 0.5f;
	public const float MOLLI_OFFSET_Y = 0.5f;

	public enum State
	{
		SPAWN,
		FOLLOW_MOLLI,
		BOUNCE,
		DESPAWN
	}

	public SpriteAnimation m_bounceEffect;
	public CircleCollider2D m_circleCollider;
	public LayerMask m_bounceLayer;

	public override void initialize()
	{
		base.initialize();

		// Harmless until the bounce state switches the damager on.
		m_damager.active = false;
		m_animator.mode = SpriteAnimationTimeMode.TIMESCALEINDEPENDENT;
		m_bounceEffect.gameObject.SetActive(false);

		m_states.Add(State.SPAWN, new FireflySpawnState(this));
		m_states.Add(State.FOLLOW_MOLLI, new FireflyFollowMolliState(this));
		m_states.Add(State.BOUNCE, new FireflyBounceState(this));
		m_states.Add(State.DESPAWN, new FireflyDespawnState(this));
	}

	/// <summary>
	/// Half a unit behind the player's facing direction and half a unit above.
	/// </summary>
	public Vector2 getPositionNextToMolli()
	{
		float x = m_player.position.x - MOLLI_OFFSET_X * m_player.facingDireciton;
		float y = m_player.position.y + MOLLI_OFFSET_Y;
		return new Vector2(x, y);
	}

	public override void spawn()
	{
		base.spawn();
		changeState(State.SPAWN);
	}

	public override void despawn()
	{
		m_damager.active = false;
		changeState(State.DESPAWN);
	}
}
