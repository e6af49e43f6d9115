/*
 * Head segment of the worm: it switches its own hit box and idle animation for invincibility, and
 * each frame drops poison puddles as it crosses the screen edges.
 */
using UnityEngine;
using DG.Tweening;

public class PhantomWormHead : PhantomWormPart
{
    /// <summary>
    /// The two flags alternate: an edge crossing lays an entrance puddle and arms the exit, the
    /// opposite edge lays an exit puddle and rearms the entrance.
    /// </summary>
    private bool m_laidEntranceGloop;
    private bool m_laidExitGloop;

    public override void initialize()
    {
        base.initialize();
        m_laidEntranceGloop = false;
        // Starting with the exit already laid means the first puddle is always an entrance one.
        m_laidExitGloop     = true;
        m_deathSound        = "GhostWorm-HeadDeath";
    }

    public override void setInvincible(bool p_invincible)
    {
        // The hit box follows invincibility even while the damaged animation keeps playing.
        m_hitBox.active     = !p_invincible;
        if(m_animator.currentAnimationName.Equals("damaged"))
        {
            // DON'T SWITCH BETWEEN ANIMATIONS
            return;
        }
        if(p_invincible)
        {
            m_animator.Play("idle-invincible");
        }
        else
        {
            m_animator.Play("idle");
        }
    }

    public override void update(float p_deltaTime)
    {
        base.update(p_deltaTime);

        // LAY POISON PUDDLES AT THE EDGE OF THE SCREEN
        if(!m_laidEntranceGloop)
        {
            if(isMovingRight)
            {
                // Moving right through x between -2.2 and -2 lays the puddle on the left side; the
                // flags let each window trigger once per crossing.
                if(position.x > -2.2f && position.x < -2f)
                {
                    m_laidEntranceGloop = true;
                    m_laidExitGloop     = false;
                    m_worm.layGloopLeft();
                }
            }

            if(isMovingLeft)
            {
                if(position.x < 2.2f && position.x > 2f)
                {
                    m_laidEntranceGloop = true;
                    m_laidExitGloop     = false;
                    m_worm.layGloopRight();
                }
            }
        }
        else if(!m_laidExitGloop)
        {
            if(isMovingRight)
            {
                // The exit puddle goes on the edge the head is heading toward, the right side when
                // moving right.
                if(position.x < 2.2f && position.x > 2f)
                {
                    m_laidEntranceGloop = false;
                    m_laidExitGloop     = true;
                    m_worm.layGloopRight();
                }
            }

            if(isMovingLeft)
            {
                if(position.x > -2.2f && position.x < -2f)
                {
                    m_laidEntranceGloop = false;
                    m_laidExitGloop     = true;
                    m_worm.layGloopLeft();
                }
            }
        }
    }
}
