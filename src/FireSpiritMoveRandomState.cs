/*
 * Chases the player for six seconds while dropping flames behind the spirit. It then waits for the
 * player to land, homes onto the player's floor at their x, snaps there and changes to spirit
 * form. Movement uses force on the rigidbody, whose velocity is saved and cleared on pause and
 * restored on unpause.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class FireSpiritMoveRandomState : FireSpiritBossState
{
    private Player m_player;
    private Vector2 m_targetPosition;
    private bool m_waitForPlayerGrounded;
    private bool m_stop;
    private float m_moveRandomTimer;
    private float m_moveRandomTime;
    private float m_speed;
    private int m_timesInState;
    private bool m_dropEmbers;
    private float m_dropEmberRate;
    private float m_dropEmberTimer;
    private Vector2 m_velocity;

    public FireSpiritMoveRandomState(BossEntity p_boss) : base(p_boss)
    {
    }

    public override void enter()
    {
        m_player = m_gameController.player;
        m_targetPosition = m_player.position;
        m_stop = false;

        m_moveRandomTimer = 0f;
        m_moveRandomTime = 6f;
        m_dropEmberTimer = 0f;

        m_speed = 8f;

        // At health 4 or less a flame drops every 0.7 seconds with force 7; above that, every 0.8
        // seconds with force 6. Flames drop at every health level.
        if (m_fireSpirit.health.currentHealth <= 2)
        {
            m_dropEmbers = true;
            m_dropEmberRate = 0.7f;
            m_speed = 7f;
        }
        else if (m_fireSpirit.health.currentHealth <= 4)
        {
            m_dropEmbers = true;
            m_dropEmberRate = 0.7f;
            m_speed = 7f;
        }
        else if (m_fireSpirit.health.currentHealth <= 5)
        {
            m_dropEmbers = true;
            m_dropEmberRate = 0.8f;
            m_speed = 6f;
        }
        else
        {
            m_dropEmbers = true;
            m_dropEmberRate = 0.8f;
            m_speed = 6f;
        }
    }

    public override void update(float p_delta)
    {
        // The six-second timer runs once; crossing it switches to stopping mode and starts the
        // grounded wait.
        if (m_moveRandomTimer < m_moveRandomTime)
        {
            m_moveRandomTimer += p_delta;
            if (m_moveRandomTimer >= m_moveRandomTime)
            {
                m_stop = true;
                m_waitForPlayerGrounded = true;
            }
        }

        // While waiting, no force is applied and update returns early. Once the player is
        // grounded, the target becomes the floor height under the player's x.
        if (m_waitForPlayerGrounded)
        {
            if (m_player.character.Grounded)
            {
                m_targetPosition = new Vector2(m_player.position.x, m_gameController.currentRoom.getFloorYPos(m_player.getFloor()));
                m_waitForPlayerGrounded = false;
            }

            return;
        }

        // Direction is taken before the chase target is refreshed below, so it lags one frame
        // behind the player.
        Vector2 dir = (m_targetPosition - m_fireSpirit.position).normalized;

        if (!m_stop)
        {
            // During the chase the spirit aims half a unit above the player.
            m_targetPosition = new Vector2(m_player.position.x, m_player.position.y + 0.5f);

            if (m_dropEmbers)
            {
                m_dropEmberTimer += p_delta;
                if (m_dropEmberTimer >= m_dropEmberRate)
                {
                    m_dropEmberTimer = 0f;
                    // Flames spawn behind the spirit, opposite its heading.
                    dropEmber(-dir);
                }
            }
        }

        m_fireSpirit.m_rigidBody.AddForce(dir * m_speed);

        // Only in stopping mode does coming within 0.1 of the target end the state; velocity is
        // zeroed and the position snapped before the change.
        if (m_stop && Vector2.Distance(m_fireSpirit.position, m_targetPosition) < 0.1f)
        {
            m_fireSpirit.m_rigidBody.velocity = Vector2.zero;
            m_fireSpirit.position = m_targetPosition;
            m_fireSpirit.changeState(FireGhost.State.CHANGE_TO_SPIRIT_FORM);
        }
    }

    public override void OnPause()
    {
        m_velocity = m_fireSpirit.m_rigidBody.velocity;
        m_fireSpirit.m_rigidBody.velocity = Vector2.zero;
    }

    public override void OnUnPause()
    {
        m_fireSpirit.m_rigidBody.velocity = m_velocity;
    }

    private void dropEmber(Vector2 m_dir)
    {
        Room room = m_gameController.currentRoom;
        var flambeauFlame = room.spawnProjectile<FlambeauFlame>(m_fireSpirit.m_flambeauFlame.gameObject);
        // Placed 0.25 from the spirit along the given direction; each flame is also recorded in
        // the boss's m_spawnedFlames.
        flambeauFlame.position = m_fireSpirit.position + m_dir * 0.25f;
        flambeauFlame.shoot(0.5f, Vector2.down, m_dir.x);
        m_fireSpirit.m_spawnedFlames.Add(flambeauFlame);
    }
}
