/*
 * Makes the Ghost King's real image appear alone and summon a ring of ghost entities around
 * itself, then moves on to showing ghost positions. enter sets the number of ghosts from the
 * boss's health, hides the decoy images and fades the real one in at a random floor while it
 * laughs. update spawns one ghost every half second on a circle of radius 1.5 around the real
 * image. After the last spawn it hides the images and fades out the real one. A hit at any point
 * stops the spawning and leads to the damaged or destroyed state.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

public class GhostKingAttackSpawnGhostsState : GhostKingBossState {

    /// <summary>
    /// Ghost count for each health band: index 0 at full health, 1 at half health or more, 2 below
    /// half.
    /// </summary>
    public int[] m_ghostCounts = new int[] { 2, 3, 4};
    public float m_spawnDelay;
    public float m_spawnTimer;
    public int m_spawnCount;
    public int m_ghostCount;
    public List<Transform> m_ghosts;

    public GhostKingAttackSpawnGhostsState(BossEntity p_boss) : base(p_boss)
    {
    }

    public override void enter()
    {
        m_spawnCount = 0;
        m_spawnDelay = .5f;
        m_spawnTimer = 0f;

        // With maxHealth 10: health 10 gives 2 ghosts, health 5 to 9 gives 3, and health below 5
        // gives 4.
        if(m_ghostKing.health.currentHealth >= m_ghostKing.health.maxHealth)
        {
            m_ghostCount = m_ghostCounts[0];
        }
        else if(m_ghostKing.health.currentHealth >= m_ghostKing.health.maxHealth * .5f)
        {
            m_ghostCount = m_ghostCounts[1];
        }
        else
        {
            m_ghostCount = m_ghostCounts[2];
        }

        for (int i = 0; i < m_ghostKing.ghostImages.Count; i++)
        {
            m_ghostKing.ghostImages[i].damager.active = false;
            if (m_ghostKing.ghostImages[i] != m_ghostKing.realGhost)
            {
                m_ghostKing.ghostImages[i].setImageAlpha(0f);
            }
            else
            {
                m_ghostKing.ghostImages[i].setDamageData(false, true);
                // The integer Random.Range(0, 2) returns 0 or 1, so the real image appears at x =
                // 0 at floor height 2 or 1 with equal chance.
                m_ghostKing.ghostImages[i].position = new Vector2(0f, Random.Range(0, 2) > 0 ? m_ghostKing.getFloorHeight(2) : m_ghostKing.getFloorHeight(1));
                m_ghostKing.ghostImages[i].animateAlpha(0f, 1f, .5f);
                DOVirtual.DelayedCall(.3f, delegate ()
                {
                    AudioController.Play("GhostKing-Laugh");
                });

                m_ghostKing.ghostImages[i].animator.Play("laugh");
            }
        }
    }

    public override void update(float p_delta)
    {
        if (m_ghostKing.damaged)
        {
            for (int i = 0; i < m_ghostKing.ghostImages.Count; i++)
            {
                GhostKingImage ghostImage = m_ghostKing.ghostImages[i];
                ghostImage.setDamageData(false, false);
                if (ghostImage == m_ghostKing.realGhost)
                {
                    // Unlike the attack state, the real image here plays "death" when health is
                    // gone instead of skipping its animation.
                    if (m_ghostKing.health.currentHealth <= 0)
                    {
                        ghostImage.setAnimation("death");
                    }
                    else
                    {
                        ghostImage.setAnimation("damaged");
                    }
                }
                else
                {
                    ghostImage.setAnimation("explode");
                }
            }
            m_ghostKing.damaged = false;
            if (m_ghostKing.health.currentHealth <= 0)
            {
                m_ghostKing.changeState(GhostKing.State.GHOST_KING_DESTROYED);
            }
            else
            {
                m_ghostKing.changeState(GhostKing.State.GHOST_KING_DAMAGED);
            }
        }
        else
        {
            m_spawnTimer += p_delta;
            // The timer starts at 0 and the delay is 0.5, so the first ghost appears half a second
            // after entry.
            if (m_spawnTimer >= m_spawnDelay)
            {
                // Because this check comes before the spawn, the state change happens one delay
                // after the last ghost; with 3 ghosts, spawns come at 0.5, 1.0 and 1.5 s and the
                // switch at 2.0 s.
                if (m_spawnCount >= m_ghostCount)
                {
                    m_ghostKing.changeState(GhostKing.State.SHOW_GHOST_POSITIONS);
                    return;
                }
                m_spawnTimer = 0f;
                AudioController.Play("GhostKing-Reappear");
                // The angle comes from the total count and this ghost's index, and the point lies
                // 1.5 units from the real image's position.
                float angle = Utils.GetCircleAngle(m_ghostCount, m_spawnCount);
                Vector2 ghostPosition = Utils.GetCirclePointXY(m_ghostKing.realGhost.position, 1.5f, angle);
                Ghost newGhost = m_gameController.currentRoom.spawnEntity<Ghost>("ghost", true);
                newGhost.position = ghostPosition;
                m_spawnCount++;
            }
            // This block runs on every frame from the last spawn until the state change, not only
            // once, so the hiding and the alpha animation are called repeatedly during that final
            // delay.
            if (m_spawnCount >= m_ghostCount)
            {
                for (int i = 0; i < m_ghostKing.ghostImages.Count; i++)
                {
                    m_ghostKing.ghostImages[i].damager.active = false;
                    if (m_ghostKing.ghostImages[i] != m_ghostKing.realGhost)
                    {
                        m_ghostKing.ghostImages[i].setImageAlpha(0f);
                    }
                    else
                    {
                        m_ghostKing.ghostImages[i].setDamageData(false, false);
                    }
                }
                m_ghostKing.realGhost.animateAlpha(1f, 0f, .5f);
            }
        }
    }
}
