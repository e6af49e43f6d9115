/*
 * Runs a minion that plays a spawn animation, then walks sideways and reverses at x = ±2, playing
 * a turn animation before it flips its sprite. Damage dealing and the mark effect stay off until
 * the spawn animation ends. On death it reports to the room only when the current NormalRoom has
 * no boss.
 */
using UnityEngine;

public class NecroSkeleton : EnemyEntity
{
    public SpriteAnimation m_necroMark;

    private bool m_turning;
    private bool m_spawning;

    private float m_randomDirectionTimer;
    private Vector2 m_lastDirection;

    [Header("Follow")]
    public float m_speed = 1f;
    private float m_minDelayBeforeSelectingRandomDirection = 2f;
    private float m_maxDelayBeforeSelectingRandomDirection = 4f;

    public override void initialize()
    {
        base.initialize();

        m_spawnsPickups = false;
        m_spawning = true;
        m_damager.active = false;
        m_hitBox.active = true;
        m_necroMark.gameObject.SetActive(false);

        AudioController.Play("Spawn-Other");
        // The callback checks m_active so a skeleton deactivated mid-spawn is not armed; until the
        // callback runs, m_spawning keeps updateFollow idle.
        m_animator.PlayWithCallBack("spawn", () =>
        {
            if (m_active)
            {
                m_damager.active = true;
                m_spawning = false;
                m_necroMark.gameObject.SetActive(true);
                m_necroMark.Play("idle");
            }
        });

        // Integer Random.Range excludes 2, so this is a coin flip between right and left, and the
        // sprite is faced to match.
        m_lastDirection = Random.Range(0, 2) > 0 ? Vector2.right : Vector2.left;

        if (m_lastDirection.x > 0)
        {
            m_renderer.transform.localScale = new Vector2(1f, 1f);
        }
        else
        {
            m_renderer.transform.localScale = new Vector2(-1f, 1f);
        }
    }

    public override void update(float p_deltaTime)
    {
        if (m_active)
        {
            updateFollow(p_deltaTime);
        }
    }

    private void updateFollow(float p_deltaTime)
    {
        if (m_spawning)
        {
            return;
        }

        Vector2 direction = m_lastDirection;

        // The bounds override the remembered direction: at x = 2.1 it becomes left, at -2.3 right,
        // and between them the skeleton keeps its current direction.
        if (position.x >= 2)
        {
            direction = Vector2.left;
        }

        if (position.x <= -2)
        {
            direction = Vector2.right;
        }

        // Movement continues during the turn animation; only the facing waits for the turn to
        // finish.
        transform.Translate(direction * m_speed * p_deltaTime);

        // A turn starts only on the update where the direction flips; its callback mirrors the
        // sprite and returns to move, and m_turning keeps the check below from cutting the turn
        // short.
        if (m_lastDirection != direction)
        {
            m_turning = true;

            m_animator.PlayWithCallBack("turn", () =>
            {
                m_turning = false;

                if (direction.x > 0)
                {
                    m_renderer.transform.localScale = new Vector2(1f, 1f);
                }
                else
                {
                    m_renderer.transform.localScale = new Vector2(-1f, 1f);
                }

                m_animator.Play("move");
            });
        }

        if (!m_turning)
        {
            if (!m_animator.currentAnimationName.Equals("move"))
            {
                m_animator.Play("move");
            }
        }

        m_lastDirection = direction;
    }

    public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity)
    {
        m_lastDamage = p_damageInfo;
        NormalRoom normalRoom = m_gameController.currentRoom as NormalRoom;

        // Only a NormalRoom without a boss is told about the kill; otherwise only the base handler
        // runs.
        if (normalRoom != null && normalRoom.boss == null)
        {
            normalRoom.OnDestroyedEntity(this);
        }

        m_necroMark.gameObject.SetActive(false);
        base.OnDeath(p_damageInfo, p_entity);
    }
}
