/*
 * Runs one Ghost King attack pass in which each ghost image slides horizontally to the opposite
 * side of the room, and picks the state that follows. enter enables damage on every image and
 * records one destination per image; update either reacts to a hit flagged on the boss or moves
 * the images toward their destinations until all have arrived. The damaged state also reads
 * nextState, so the attack counter kept here decides what follows a hit as well.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class AttackWithGhostsState : GhostKingBossState
{
    /// <summary>
    /// Incremented on each entry; nextState resets it once it reaches 2, so the first pass leads
    /// back to showing positions and the second leads to spawning ghosts.
    /// </summary>
    public int m_attackCount;
    float m_speed;
    /// <summary>
    /// Filled in the same order as ghostImages at entry; update indexes ghostImages by this list's
    /// count, so the image list must not shrink while this state runs.
    /// </summary>
    List<Vector2> m_endPositions;

    public AttackWithGhostsState(BossEntity p_boss) : base(p_boss)
    {
    }

    /// <summary>
    /// This getter has a side effect: when the counter is 2 or more it resets it to 0, so two reads
    /// in a row can return different states.
    /// </summary>
    public GhostKing.State nextState
    {
        get
        {
            if (m_attackCount >= 2)
            {
                m_attackCount = 0;
                return GhostKing.State.ATTACK_SPAWN_GHOSTS;
            }

            return GhostKing.State.SHOW_GHOST_POSITIONS;
        }
    }

    public override void enter()
    {
        m_attackCount++;
        m_ghostKing.damaged = false;
        m_endPositions = new List<Vector2>();
        m_speed = 10f;
        Vector2 endPosition = Vector2.zero;
        for (int i = 0; i < m_ghostKing.ghostImages.Count; i++)
        {
            GhostKingImage ghostImage = m_ghostKing.ghostImages[i];
            ghostImage.setDamageData(true, true);
            ghostImage.setImageAlpha(1f);
            ghostImage.setAnimation("idle");
            // Images right of centre go to x = -3 and all others, including x = 0, go to x = 3,
            // keeping their y; an image at (2, 1.5) heads to (-3, 1.5).
            endPosition = new Vector2(ghostImage.position.x > 0f ? -3f : 3f, ghostImage.position.y);
            m_endPositions.Add(endPosition);
        }
    }

    public override void update(float p_delta)
    {
        // On a hit, every image's damage data is switched off and the decoys explode, while the
        // real image plays "damaged" only if health remains; the flag is cleared before the state
        // change.
        if (m_ghostKing.damaged)
        {
            for (int i = 0; i < m_ghostKing.ghostImages.Count; i++)
            {
                GhostKingImage ghostImage = m_ghostKing.ghostImages[i];
                ghostImage.setDamageData(false, false);
                if (ghostImage == m_ghostKing.realGhost)
                {
                    if (m_ghostKing.health.currentHealth > 0)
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
            bool allFinishedMoving = true;
            for (int i = 0; i < m_endPositions.Count; i++)
            {
                GhostKingImage ghostImage = m_ghostKing.ghostImages[i];
                var destination = m_endPositions[i];
                ghostImage.position = Vector2.MoveTowards(ghostImage.position, destination, m_speed * p_delta);
                float currentDistance = Vector2.Distance(ghostImage.position, destination);
                // Within 1 unit of its destination an image's damage data goes back to false,
                // false from the true, true set in enter.
                if (currentDistance < 1f)
                {
                    ghostImage.setDamageData(false, false);
                }

                // MoveTowards lands exactly on the target once the step exceeds the remaining
                // distance, so the distance becomes 0 and this check passes; at speed 10 and 60
                // fps, a step of about 0.167, an image 5 units away arrives after about 30 frames.
                allFinishedMoving = allFinishedMoving && currentDistance < Mathf.Epsilon;
            }

            if (allFinishedMoving)
            {
                m_ghostKing.changeState(nextState);
            }
        }
    }

    public override void exit()
    {
        base.exit();
    }
}
