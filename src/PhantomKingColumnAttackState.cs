using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The king fires his laser columns: blue in the column he stands in, or red in the other two,
/// taking turns. Above half health he fires once, at half or below twice, then he becomes
/// vulnerable.
/// </summary>
public class PhantomKingColumnAttackState : PhantomKingBossState
{
    /// <summary>
    /// The same delay the intro uses between the fire animation and the beam.
    /// </summary>
    public const float LASER_SPAWN_DELAY = 0.18f;
    public const float LASER_DURATION = 3f;
    public const float DELAY_BEFORE_NEXT_LASER = 1f;

    private enum Step
    {
        SPAWNING,
        FIRING,
        WAITING
    }

    private List<LaserColumn> m_lasers;
    private int m_volleys;
    private int m_volleyCount;
    private float m_timer;
    private Step m_step;

    public PhantomKingColumnAttackState(BossEntity p_boss) : base(p_boss)
    {
    }

    public override void enter()
    {
        m_volleyCount = 0;
        m_volleys = m_king.health.currentHealth > m_king.health.maxHealth * 0.5f ? 1 : 2;
        startVolley();
    }

    private void startVolley()
    {
        m_step = Step.SPAWNING;
        m_timer = LASER_SPAWN_DELAY;

        AudioController.Play("PhantomKing-AttackVoice");
        m_king.animator.PlayWithCallBack("fire-no-blink", OnAfterAnimation);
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

        switch (m_step)
        {
            case Step.SPAWNING:
                fire();
                break;

            case Step.FIRING:
                stopLasers();
                m_volleyCount++;
                if (m_volleyCount < m_volleys)
                {
                    // The beams dissipate before the next ones spawn.
                    m_step = Step.WAITING;
                    m_timer = DELAY_BEFORE_NEXT_LASER;
                }
                else
                {
                    m_king.changeState(PhantomKing.State.VULNERABLE);
                }
                break;

            case Step.WAITING:
                startVolley();
                break;
        }
    }

    private void fire()
    {
        m_step = Step.FIRING;
        m_timer = LASER_DURATION;

        if (m_king.m_usingBlueAttackNext)
        {
            m_lasers = new List<LaserColumn> { m_king.getBlueLaser() };
        }
        else
        {
            m_lasers = m_king.getRedLasers();
        }
        m_king.m_usingBlueAttackNext = !m_king.m_usingBlueAttackNext;

        for (int i = 0; i < m_lasers.Count; i++)
        {
            m_lasers[i].activate();
        }
    }

    private void stopLasers()
    {
        if (m_lasers == null)
        {
            return;
        }

        for (int i = 0; i < m_lasers.Count; i++)
        {
            m_lasers[i].deactivate();
        }
        m_lasers = null;
    }

    /// <summary>
    /// Beams still on when the state is left are taken down.
    /// </summary>
    public override void exit()
    {
        stopLasers();
    }
}
