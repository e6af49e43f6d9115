using UnityEngine;

/// <summary>
/// The king fires candy from his eyes, four shots along the diagonals as in the intro. At full
/// health one volley, above half health two, at half or below three, then he becomes vulnerable.
/// </summary>
public class PhantomKingEyeCandyAttackState : PhantomKingBossState
{
    /// <summary>
    /// The same delay the intro uses between the fire animation and the shots.
    /// </summary>
    public const float PROJECTILE_FIRE_DELAY = 1.2f;
    public const float DELAY_AFTER_VOLLEY = 1f;
    public const float BULLET_SPEED = 1f;

    public int[] m_volleyCounts = new int[] { 1, 2, 3 };

    private readonly Vector2[] m_directions = new Vector2[] { new Vector2(1, 1), new Vector2(-1, 1), new Vector2(-1, -1), new Vector2(1, -1) };

    private int m_volleys;
    private int m_volleyCount;
    private float m_timer;
    private bool m_fired;

    public PhantomKingEyeCandyAttackState(BossEntity p_boss) : base(p_boss)
    {
    }

    public override void enter()
    {
        if (m_king.health.currentHealth >= m_king.health.maxHealth)
        {
            m_volleys = m_volleyCounts[0];
        }
        else if (m_king.health.currentHealth > m_king.health.maxHealth * 0.5f)
        {
            m_volleys = m_volleyCounts[1];
        }
        else
        {
            m_volleys = m_volleyCounts[2];
        }

        m_volleyCount = 0;
        startVolley();
    }

    private void startVolley()
    {
        m_fired = false;
        m_timer = PROJECTILE_FIRE_DELAY;

        AudioController.Play("PhantomKing-AttackVoice");
        m_king.animator.PlayWithCallBack("fire-no-close", OnAfterAnimation);
    }

    private void OnAfterAnimation()
    {
        m_king.animator.Play("idle");
    }

    public override void update(float p_delta)
    {
        m_timer -= p_delta;
        if (m_timer > 0f)
        {
            return;
        }

        if (!m_fired)
        {
            m_fired = true;
            m_timer = DELAY_AFTER_VOLLEY;
            fireCandy();
            return;
        }

        m_volleyCount++;
        if (m_volleyCount < m_volleys)
        {
            startVolley();
        }
        else
        {
            m_king.changeState(PhantomKing.State.VULNERABLE);
        }
    }

    private void fireCandy()
    {
        AudioController.Play("PhantomKing-ShootProjectile");
        Room room = m_gameController.currentRoom;

        for (int i = 0; i < m_directions.Length; i++)
        {
            Bullet bullet = room.spawnProjectile<Bullet>(m_king.m_phantomKingBulletPrefab.gameObject);
            bullet.position = m_king.m_eyes.transform.position;
            bullet.shootDefault(BULLET_SPEED, m_directions[i]);
        }
    }
}
