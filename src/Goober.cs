/*
 * Sets up a companion whose behaviour runs through six registered states, so spawning and
 * despawning only switch state rather than act directly. During initialize it caches the
 * Rigidbody2D, turns its damager off and makes its animation ignore time scale. It then reads the
 * pupCharm level into run speed, idle delay range and a shockwave flag. The state table is built
 * only after that, so the states can read those values through the public properties. The jump
 * spots are plain fields written from outside through the two setters.
 */
using UnityEngine;

public class Goober : Familiar
{
    public enum State { SPAWN, THINK, IDLE, JUMP, RUN_TO_JUMP_FROM_SPOT, DESPAWN }

    public const float HIGHER_FLOOR_FROM_X_OFFSET = 1.5f;
    public const float LOWER_FLOOR_FROM_X_OFFSET = 0.3f;

    public Transform m_hitEffect;

    public Vector2 m_jumpFromSpot;
    public Vector2 m_jumpToSpot;
    public Bullet m_molliShockwave;
    float m_runSpeed;
    float m_minIdleDelay;
    float m_maxIdleDelay;
    bool m_useShockWaves;

    Rigidbody2D m_body;

    #region Props

    public float runSpeed { get { return m_runSpeed; } }
    public float minIdleDelay { get { return m_minIdleDelay; } }
    public float maxIdleDelay { get { return m_maxIdleDelay; } }
    public bool useShockWaves { get { return m_useShockWaves; } }
    public Rigidbody2D body { get { return m_body; } }

    #endregion

    public override void initialize()
    {
        base.initialize();

        // getFloor reads this body, so it must be cached before anything asks for the floor.
        m_body = GetComponent<Rigidbody2D>();

        m_damager.active = false;
        m_animator.mode = SpriteAnimationTimeMode.TIMESCALEINDEPENDENT;

        configureLevelProperties();

        m_states.Add(State.SPAWN, new GooberSpawnState(this));
        m_states.Add(State.THINK, new GooberThinkState(this));
        m_states.Add(State.IDLE, new GooberIdleState(this));
        m_states.Add(State.JUMP, new GooberJumpState(this));
        m_states.Add(State.RUN_TO_JUMP_FROM_SPOT, new GooberRunToJumpFromSpot(this));
        m_states.Add(State.DESPAWN, new GooberDespawnState(this));
    }

    protected void configureLevelProperties()
    {
        CharmState charmState = m_dataController.playerData.charmData.getCharmState(GameDataEditor.GDEItemKeys.Charm_pupCharm);
        // Level 1 is slowest with the longest idle range, and level 2 runs faster with a shorter
        // one. Any other level, including 0 or anything above 2, falls to the last branch, which
        // is fastest and is the only one that turns shockwaves on.
        if (charmState.level == 1)
        {
            m_runSpeed = 3f;
            m_minIdleDelay = 1f;
            m_maxIdleDelay = 2f;
            m_useShockWaves = false;
        }
        else if (charmState.level == 2)
        {
            m_runSpeed = 5f;
            m_minIdleDelay = 0f;
            m_maxIdleDelay = 1f;
            m_useShockWaves = false;
        }
        else
        {
            m_runSpeed = 5f;
            m_minIdleDelay = 0f;
            m_maxIdleDelay = 0.5f;
            m_useShockWaves = true;
        }
    }

	public void spawnShockWaves()
	{
        // Two shockwaves start 0.25 units either side of the current x, at the floor's y, and
        // travel along the ground at speed 4 in opposite directions.
        Bullet shot = m_gameController.currentRoom.spawnProjectile<Bullet>(m_molliShockwave.gameObject, true);
        shot.position = new Vector2(position.x + 0.25f, m_gameController.currentRoom.getFloorYPos(getFloor()));
        shot.shootDefault(4f, Vector2.right, true, false);
		
        shot = m_gameController.currentRoom.spawnProjectile<Bullet>(m_molliShockwave.gameObject, true);
        shot.position = new Vector2(position.x - 0.25f, m_gameController.currentRoom.getFloorYPos(getFloor()));
        shot.shootDefault(4f, Vector2.left, true, false);
	}

    public override int getFloor()
    {
        // The floor is looked up 0.25 above the body's y, so a body at y = 2.0 is looked up at
        // 2.25. This relies on initialize having cached the body.
        return m_gameController.currentRoom.getCurrentFloor(body.position.y + 0.25f);
    }

    public void setJumpFromSpot(Vector2 p_jumpFromSpot)
    {
        m_jumpFromSpot = p_jumpFromSpot;
    }

    public void setJumpToSpot(Vector2 p_jumpToSpot)
    {
        m_jumpToSpot = p_jumpToSpot;
    }

    public override void OnDidDamage(HitBox p_hitBox)
    {
        // The hit effect is placed where the struck hit box is, not where this entity stands.
        Instantiate(m_hitEffect, p_hitBox.transform.position, Quaternion.identity);
    }

    public override void spawn()
    {
        changeState(State.SPAWN);
    }

    public override void despawn()
    {
        changeState(State.DESPAWN);
    }
}
