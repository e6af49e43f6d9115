/*
 * Runs a ghost-king attack that rings the player with five ghosts. It waits until the player
 * stands near x = 0, then reveals the real ghost and spawns four invisible fake copies around the
 * player. The real ghost makes one clockwise lap past the fakes and fades each one in as it
 * passes, and after that all five orbit together. A single m_phase counter steps 0 → 1 → 2, and
 * m_delta, the seconds since enter, drives every angle.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AttackCircleState : GhostKingBossState
{
    /// <summary>
    /// Total ghosts in the ring, the real one included; 360 / 5 gives the 72-degree spacing.
    /// </summary>
    public const int NUM_GHOST_CIRCLING = 5;
    /// <summary>
    /// Angular speed in degrees per second, so one full lap takes 3 seconds.
    /// </summary>
    public const float DEFAULT_SPEED = 120f;
    private int m_phase;
    private float m_radius;
    private float m_delta;
    private float m_speed;
    private Vector3 m_centerOffset;
    private Transform m_rotateAroundTransform;
    /// <summary>
    /// Index 0 is the real ghost, added first in phase 0; indices 1 to 4 are the spawned fakes, so
    /// each ring angle is 72 * index.
    /// </summary>
    private List<GhostKingImage> m_rotatingGhosts;

    public AttackCircleState(BossEntity p_boss) : base(p_boss)
    {
    }

    public override void enter()
    {
        m_phase = 0;
        m_radius = 1.6f;
        m_delta = 0f;
        m_speed = DEFAULT_SPEED;
        m_centerOffset = new Vector3(0f, 0.25f);
        m_rotateAroundTransform = m_gameController.player.transform;
        m_rotatingGhosts = new List<GhostKingImage>();

        for (int i = 0; i < m_ghostKing.fakeGhosts.Count; i++)
        {
            m_ghostKing.fakeGhosts[i].setImageAlpha(0f);
        }
        m_ghostKing.realGhost.setImageAlpha(0f);
    }

    public override void update(float p_delta)
    {
        if (m_phase == 0)
        {
            // Phase 0 does nothing until the player is strictly within 0.05 of x = 0 on either
            // side.
            if (m_rotateAroundTransform.position.x < 0.05f)
            {
                if (m_rotateAroundTransform.position.x > -0.05f)
                {
                    m_phase = 1;
                    m_stateController.changeState(StateDefinition.BOSS_INTIMITATION_STATE);

                    m_ghostKing.realGhost.position = GetCirclePointXY(m_rotateAroundTransform.position, m_radius, 0);
                    m_ghostKing.realGhost.animator.Play("laugh");
                    m_ghostKing.realGhost.animateAlpha(0f, 1f, 0.25f);
                    m_rotatingGhosts.Add(m_ghostKing.realGhost);

                    // Starts at 1 because slot 0 belongs to the real ghost; with five slots the
                    // fakes sit at 72, 144, 216 and 288 degrees.
                    for (int i = 1; i < NUM_GHOST_CIRCLING; i++)
                    {
                        int ang = (360 / NUM_GHOST_CIRCLING) * i;
                        Vector3 pos = GetCirclePointXY(m_rotateAroundTransform.position + m_centerOffset, m_radius, ang);

                        Transform ghostTransform = UnityEngine.Object.Instantiate<Transform>(m_ghostKing.m_fakeGhostPrefab.transform);
                        GhostKingImage ghostKing = ghostTransform.GetComponent<GhostKingImage>();
                        m_rotatingGhosts.Add(ghostKing);
                        ghostKing.position = pos;
                        ghostKing.initialize();
                        // Fakes start invisible and are revealed one by one in phase 1.
                        ghostKing.setImageAlpha(0f);
                        ghostKing.animator.Play("laugh");
                    }
                }
            }
        }
        else if (m_phase == 1)
        {
            Vector2 endPos = GetCirclePointXY(m_rotateAroundTransform.position + m_centerOffset, m_radius, 0);
            // The real ghost's angle is m_delta * 120 rounded to whole degrees, so it sweeps
            // clockwise while the fakes hold their slots.
            Vector3 pos = GetCirclePointXY(m_rotateAroundTransform.position + m_centerOffset, m_radius, Mathf.RoundToInt((m_delta) * m_speed));
            m_ghostKing.realGhost.position = pos;

            for (int i = 1; i < m_rotatingGhosts.Count; i++)
            {
                int ang = (360 / NUM_GHOST_CIRCLING) * i;
                Vector3 p = GetCirclePointXY(m_rotateAroundTransform.position + m_centerOffset, m_radius, ang);
                m_rotatingGhosts[i].position = p;

                // Distance is measured in XY only. A fake still at alpha 0 fades to 0.7 once the
                // real ghost comes within 0.1 of it, so each fake appears as the lap reaches it.
                if (Vector2.Distance(m_ghostKing.realGhost.position, m_rotatingGhosts[i].position) <= 0.1f)
                {
                    if (m_rotatingGhosts[i].spriteRenderer.color.a <= 0f)
                    {
                        m_rotatingGhosts[i].animateAlpha(0f, 0.7f, 0.4f);
                    }
                }
            }

            // Leaves phase 1 when the real ghost is back near angle 0 and more than one second has
            // passed. At radius 1.6 a 0.1 gap is about 3.6 degrees, so m_delta * 120 is then close
            // to a multiple of 360 and the phase 2 angles continue without a jump.
            if (m_delta > 1f && Vector2.Distance(endPos, m_ghostKing.realGhost.position) <= 0.1f)
            {
                m_phase = 2;
            }
        }
        else if (m_phase == 2)
        {
            for (int i = 0; i < m_rotatingGhosts.Count; i++)
            {
                int ang = (360 / NUM_GHOST_CIRCLING) * i;
                // Every ghost, the real one included, now turns at its slot angle plus m_delta *
                // 120. For example, at m_delta = 3.5 slot 1 sits at 72 + 420 = 492, which is 132
                // degrees.
                Vector3 pos = GetCirclePointXY(m_rotateAroundTransform.position + m_centerOffset, m_radius, Mathf.RoundToInt(ang + m_delta * m_speed));
                m_rotatingGhosts[i].position = pos;
            }
        }
        m_delta += p_delta;
    }

    /// <summary>
    /// Angle 0 is straight above the center and 90 is to its right, because x uses sine and y uses
    /// cosine, so rising angles go clockwise; z is copied from the center.
    /// </summary>
    private Vector3 GetCirclePointXY(Vector3 center, float radius, int a)
    {
        float ang = a;
        Vector3 pos;
        pos.x = center.x + radius * Mathf.Sin(ang * Mathf.Deg2Rad);
        pos.y = center.y + radius * Mathf.Cos(ang * Mathf.Deg2Rad);
        pos.z = center.z;
        return pos;
    }
}
