/*
 * Turns the fire spirit into wisp form, spawns five wisps around its spawn point and spirals them
 * outward while they spin, then explodes them and picks the next state. Wisps appear only when the
 * transform animation finishes, and update moves them only after m_rotateFireWispsOut is set
 * there. m_timesInState survives between entries and decides whether the spirit next chases the
 * player with rotating wisps or moves at random.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FireSpiritChangeToWispFormState : FireSpiritBossState
{
    private int m_fireWispSpawnCount = 5;
    private float m_maxSpeed;
    private float m_currentSpeed;
    private float m_startingRadius;
    private float m_currentRadius;
    private float m_amplify;
    private List<FireSpiritWisp> m_fireWisps;
    private bool m_pushFireWispsToStartPoint;
    private bool m_rotateFireWispsOut;
    /// <summary>
    /// Not reset in enter, so it counts entries 1, 2, 3 and wraps to 0 on the fourth. Only a value
    /// of 3 leads to MOVE_WITH_WISPS_ROTATING, which is the third entry and every fourth one after
    /// it.
    /// </summary>
    private int m_timesInState;
    private float m_time;
    private float m_rotationSpeed;

    public FireSpiritChangeToWispFormState(BossEntity p_boss) : base(p_boss)
    {

    }

    public override void enter()
    {
        // Contact damage stays on throughout wisp form.
        m_fireSpirit.damager.active = true;

        m_maxSpeed = 2f;
        m_currentSpeed = 10f;
        m_startingRadius = 0.75f;
        m_currentRadius = 0.25f;
        m_amplify = 1f;
        m_time = 0f;
        m_rotationSpeed = 5f;
        m_fireWisps = new List<FireSpiritWisp>();
        m_pushFireWispsToStartPoint = false;
        m_rotateFireWispsOut = false;
        m_timesInState++;

        if (m_timesInState > 3)
        {
            m_timesInState = 0;
        }

        AudioController.Play("FireSpirit-Transform-Wisp");

        DOVirtual.DelayedCall(0.84f, () =>
        {
            m_effectsController.ScreenShake();
            // The spirit becomes invincible 0.84 seconds in, together with the screen shake.
            m_fireSpirit.setInvincible(true);
        });


        m_fireSpirit.animator.PlayWithCallBack("transform-to-wisp", () =>
        {
            // Skips spawning if the state changed before the animation ended.
            if (m_fireSpirit.isState(FireGhost.State.CHANGE_TO_WISP_FORM))
            {
                for (int j = 0; j < m_fireWispSpawnCount; j++)
                {
                    // Integer angles 0, 72, 144, 216 and 288 on a 0.25 radius.
                    int ang = 360 / (m_fireWispSpawnCount) * j;
                    Vector3 pos = GetCirclePointXY(m_fireSpirit.m_fireWispSpawnPoint.position, m_currentRadius, ang);
                    FireSpiritWisp fireWisp = m_gameController.currentRoom.spawnEntity<FireSpiritWisp>(m_fireSpirit.m_fireWispPrefab);
                    fireWisp.initialize();
                    fireWisp.position = pos;
                    m_fireWisps.Add(fireWisp);
                }

                AudioController.Play("FireSpirit-SpiralProj");

                m_pushFireWispsToStartPoint = false;
                m_rotateFireWispsOut = true;

                m_fireSpirit.animator.PlayWithCallBack("intro-screech", () =>
                {
                    m_fireSpirit.animator.Play("idle-wisp");
                });
            }
        });
    }

    public override void update(float p_delta)
    {
        // m_time runs five times faster than game time from enter on, including the animation
        // before the wisps exist.
        m_time += p_delta * m_rotationSpeed;

        if (m_pushFireWispsToStartPoint)
        {
            m_currentRadius += p_delta;
            orb3DMovementXY(m_fireSpirit.m_fireWispSpawnPoint.position, m_currentRadius, m_currentSpeed, m_time);

            if (m_currentRadius >= m_startingRadius)
            {
                m_pushFireWispsToStartPoint = false;
                m_rotateFireWispsOut = true;
            }
        }

        if (m_rotateFireWispsOut)
        {
            // The radius growth rate itself grows by one per second. From 0.25 the radius is about
            // 0.25 + t + t²/2, so it reaches 5 roughly 2.24 seconds after the spiral starts; the
            // spin speed also rises by 2 per second.
            m_currentRadius += p_delta * m_amplify;
            m_currentSpeed += p_delta * 2f;
            m_amplify += p_delta;
            orb3DMovementXY(m_fireSpirit.m_fireWispSpawnPoint.position, m_currentRadius, m_currentSpeed, m_time);

            if (m_currentRadius >= 5f)
            {
                m_rotateFireWispsOut = false;

                for (int i = 0; i < m_fireWisps.Count; i++)
                {
                    m_fireWisps[i].explodeAndDestroy();
                }

                // Because m_timesInState wraps from 3 back to 0, only a value of 3 passes this
                // test.
                if (m_timesInState > 2)
                {
                    m_fireSpirit.changeState(FireGhost.State.MOVE_WITH_WISPS_ROTATING);
                }
                else
                {
                    m_fireSpirit.changeState(FireGhost.State.MOVE_RANDOM);
                }
            }
        }
    }

    /// <summary>
    /// Same clockwise circle as the other states use: angle 0 above the center and 90 to its right.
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

    private void orb3DMovementXY(Vector3 center, float radius, float speed, float time)
    {
        for (int i = 0; i < m_fireWisps.Count; i++)
        {
            // Integer division spaces the slots evenly, 72 degrees for five wisps. The loop never
            // runs on an empty list, so the division is never by zero, and null entries are
            // skipped.
            float ang = 360 / m_fireWisps.Count * i;
            if (m_fireWisps[i] != null)
            {
                var p = m_fireWisps[i].transform;
                Vector3 pos = GetCirclePointXY(center, radius, Mathf.RoundToInt(ang + time * speed));
                p.position = pos;
            }
        }
    }
}
