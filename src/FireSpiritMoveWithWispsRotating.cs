/*
 * Sends the fire spirit to the middle of floor 0 or floor 3, alternating on each entry. There it
 * turns into vulnerable spirit form and spawns a ring of six wisps with one slot left empty, then
 * drifts toward the player while the ring spins. Wisps spawn in the animation callback, which also
 * sets m_rotateFireWisps, so update moves nothing until then. exit explodes every wisp in the
 * list.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FireSpiritMoveWithWispsRotating : FireSpiritBossState
{
    private int m_fireWispSpawnCount;
    private float m_currentSpeed;
    private float m_startingRadius;
    private float m_currentRadius;
    private float m_pingPongSpeed;
    private float m_yMod;
    private float m_zMod;
    private bool m_rotateFireWisps;
    private List<FireSpiritWisp> m_fireWisps;
    private float m_currentTime;
    private Player m_player;
    private float m_moveSpeed;
    private int m_timesInState;
    private bool m_spawnedWisps;
    private Vector2 m_velocity;

    public FireSpiritMoveWithWispsRotating(BossEntity p_boss) : base(p_boss)
    {
    }

    public override void enter()
    {
        m_player = m_gameController.player;

        m_moveSpeed = 2f;
        m_fireWispSpawnCount = 6;
        m_currentSpeed = 45f;
        m_currentRadius = 0.25f;
        m_startingRadius = 1.25f;
        m_pingPongSpeed = 5f;
        m_yMod = 1f;
        m_zMod = 1f;
        m_rotateFireWisps = false;

        m_fireWisps = new List<FireSpiritWisp>();
        m_spawnedWisps = false;

        // m_timesInState is read before it is incremented and is not reset in enter, so entries
        // alternate floor 0, floor 3, floor 0, and so on.
        Vector2 pos = m_timesInState % 2 > 0 ? new Vector2(0f, m_gameController.currentRoom.getFloorYPos(3)) : new Vector2(0f, m_gameController.currentRoom.getFloorYPos(0));
        m_timesInState++;

        // The tween's duration equals the distance, so the move runs at one unit per second.
        m_fireSpirit.transform.DOMove(pos, Vector2.Distance(m_fireSpirit.position, pos)).OnComplete(() =>
        {
            AudioController.Play("FireSpirit-Transform-Skull");
            DOVirtual.DelayedCall(1f, () =>
            {
                m_effectsController.ScreenShake();
            });
            m_fireSpirit.scaleX = m_fireSpirit.position.x > m_player.position.x ? 1 : -1;

            m_fireSpirit.animator.PlayWithCallBack("transform-to-spirit", () =>
            {
                m_spawnedWisps = true;
                m_fireSpirit.damager.active = false;
                m_fireSpirit.setInvincible(false);
                m_fireSpirit.hitBox.active = true;

                // Random.Range with ints excludes the upper bound, so count is 0 to 5 and exactly
                // one of the six wisps is deactivated, leaving a gap in the ring.
                int count = UnityEngine.Random.Range(0, m_fireWispSpawnCount);

                for (int j = 0; j < m_fireWispSpawnCount; j++)
                {
                    // Six slots at 0, 60, 120, 180, 240 and 300 degrees on a 0.25 radius, which
                    // then tweens out to 1.25 over half a second.
                    int ang = 360 / (m_fireWispSpawnCount) * j;
                    Vector3 wispPos = GetCirclePointXYZ(m_fireSpirit.m_fireWispSpawnPoint.position, m_currentRadius, ang, 1f, m_yMod, m_zMod);
                    FireSpiritWisp fireWisp = m_gameController.currentRoom.spawnEntity<FireSpiritWisp>(m_fireSpirit.m_fireWispPrefab);
                    fireWisp.initialize();
                    fireWisp.position = wispPos;
                    m_fireWisps.Add(fireWisp);

                    if (count == j)
                    {
                        fireWisp.gameObject.SetActive(false);
                    }
                }

                m_rotateFireWisps = true;

                DOTween.To(() => m_currentRadius, radius => m_currentRadius = radius, m_startingRadius, 0.5f);
                m_fireSpirit.animator.Play("idle-big");
            });
        });
    }

    public override void update(float p_delta)
    {
        if (m_rotateFireWisps)
        {
            m_currentTime += p_delta * 2f;
            // The ring angle comes from the global GameTime.time at 45 degrees per second, one
            // turn every 8 seconds, not from time spent in this state.
            orb3DMovement(m_fireSpirit.m_fireWispSpawnPoint.position, m_currentRadius, m_currentSpeed, GameTime.time, m_yMod, m_zMod);

            Vector2 direction = m_player.position - m_fireSpirit.position;
            // A constant force of 2 pulls the spirit toward the player every frame.
            m_fireSpirit.m_rigidBody.AddForce(direction.normalized * m_moveSpeed);
            m_fireSpirit.scaleX = m_fireSpirit.position.x > m_player.position.x ? 1 : -1;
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

    public override void exit()
    {
        for (int i = 0; i < m_fireWisps.Count; i++)
        {
            // Includes the deactivated wisp. If exit runs before the spawn callback, the list is
            // empty and nothing happens.
            m_fireWisps[i].explodeAndDestroy();
        }
    }

    /// <summary>
    /// x and y offsets are scaled per axis, which gives an ellipse when the factors differ; z is
    /// always 0.
    /// </summary>
    private Vector3 GetCirclePointXYZ(Vector3 center, float radius, int a, float x = 1f, float y = 1f, float z = 1f)
    {
        float ang = a;
        Vector3 pos;
        pos.x = center.x + radius * Mathf.Sin(ang * Mathf.Deg2Rad) * x;
        pos.y = center.y + radius * Mathf.Cos(ang * Mathf.Deg2Rad) * y;
        pos.z = 0;
        return pos;
    }

    private void orb3DMovement(Vector3 center, float radius, float speed, float time, float yMod, float zMod)
    {
        for (int i = 0; i < m_fireWisps.Count; i++)
        {
            // The deactivated wisp is not null, so it keeps its slot and the gap turns with the
            // ring.
            float ang = 360 / m_fireWisps.Count * i;
            if (m_fireWisps[i] != null)
            {
                var p = m_fireWisps[i].transform;
                Vector3 pos = GetCirclePointXYZ(center, radius, Mathf.RoundToInt(ang + time * speed), 1f, yMod, zMod);
                p.position = pos;
            }
        }
    }
}
