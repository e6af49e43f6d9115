/*
 * Moves the fire spirit down at one unit per second while it swings sideways around x = 0, with a
 * trail and a color-dodge screen tint. When it reaches floor 0 it starts the rotating-wisp chase.
 * exit undoes the tint, the trail and the room's extreme embers.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class FireSpiritMoveDownardSideToSideState : FireSpiritBossState
{
    private float m_delta;
    private float m_oscillateDir;
    private float m_initialOscillateDir;
    private Vector2 m_direction;
    private float m_speed;
    private float m_originX;
    private float m_oscillateSpeed;
    private float m_oscillateDistance;

    public FireSpiritMoveDownardSideToSideState(BossEntity p_boss) : base(p_boss)
    {
    }

    public override void enter()
    {
        m_delta = 0f;
        m_oscillateDir = 0f;
        // Random.Range(-1, 1) can return 0, but Mathf.Sign gives 1 for it, so the swing always has
        // a direction.
        m_initialOscillateDir = Mathf.Sign(UnityEngine.Random.Range(-1f, 1f));
        m_direction = Vector2.down;
        m_speed = 1f;
        m_oscillateSpeed = 5f;
        m_oscillateDistance = 1.5f;
        m_originX = 0f;
        m_fireSpirit.m_trailObject.SetActive(true);
        m_effectsController.BlendModeFade(ColorUtils.ToColor("#FAB0455D"), BlendModes.BlendMode.ColorDodge, 0f, 0.4f, 0.5f);
    }

    public override void update(float p_delta)
    {
        m_delta += p_delta;
        // x is set outright rather than added to: 1.5 * sin(5t) swings between -1.5 and 1.5 with a
        // period of about 1.26 seconds.
        m_oscillateDir = Mathf.Sin(m_delta * m_oscillateSpeed) * m_oscillateDistance * m_initialOscillateDir;
        m_fireSpirit.position += m_direction * m_speed * p_delta;
        m_fireSpirit.position = new Vector2(m_originX + m_oscillateDir, m_fireSpirit.position.y);
        if (m_fireSpirit.position.y <= m_gameController.currentRoom.getFloorYPos(0))
        {
            // Clamped onto floor 0 so the spirit never ends below it.
            m_fireSpirit.position = new Vector2(m_fireSpirit.position.x, m_gameController.currentRoom.getFloorYPos(0));
            m_fireSpirit.changeState(FireGhost.State.MOVE_WITH_WISPS_ROTATING);
        }
    }

    public override void exit()
    {
        m_effectsController.BlendModeFade(ColorUtils.ToColor("#FAB0455D"), BlendModes.BlendMode.ColorDodge, 0.4f, 0f, 0.5f);

        EmberCellarRoom room = m_gameController.currentRoom as EmberCellarRoom;
        room.turnOffExtremeEmbers();

        m_fireSpirit.m_trailObject.SetActive(false);
    }
}
