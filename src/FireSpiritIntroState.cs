/*
 * Brings the fire spirit in from above. It starts at (0, 6) in wisp form behind a heat distortion
 * and drifts down to floor 3 at x = 0. It then fades the distortion, shows the boss health bar,
 * screeches, and after two seconds starts the side-to-side descent. update does nothing once the
 * spirit arrives, so the arrival block runs only once.
 */
using DG.Tweening;
using UnityEngine;

public class FireSpiritIntroState : FireSpiritBossState
{
    public CameraFilterPack_Distortion_Wave_Horizontal heatDistortion;
    private Vector2 m_startPoint;
    private float m_moveSpeed;
    private Room m_room;
    private bool m_update;

    public FireSpiritIntroState(BossEntity p_boss) : base(p_boss)
    {

    }

    public override void enter()
    {
        m_room = m_gameController.currentRoom;
        heatDistortion = m_effectsController.heat;
        heatDistortion.WaveIntensity = 22f;

        m_fireSpirit.position = new Vector2(0, 6f);
        m_startPoint = new Vector2(0, m_room.getFloorYPos(3));
        // At 0.5 units per second, each unit of height between y = 6 and floor 3 takes two
        // seconds.
        m_moveSpeed = 0.5f;
        m_fireSpirit.animator.Play("idle-wisp-no-outline");
        m_fireSpirit.damager.active = true;
        m_fireSpirit.hitBox.active = false;
        m_fireSpirit.updateIntro = true;

        DOVirtual.DelayedCall(1f, () =>
        {
            // Floor 3's floors are made solid one second into the intro.
            m_room.m_floors[3].solidifyFloors();
        });

        m_update = true;

        AudioController.Play("FireSpirit - Intro");
    }

    public override void update(float p_delta)
    {
        if (!m_update)
        {
            return;
        }
        m_fireSpirit.position = Vector2.MoveTowards(m_fireSpirit.position, m_startPoint, m_moveSpeed * p_delta);
        if (Vector2.Distance(m_fireSpirit.position, m_startPoint) < 0.01f)
        {
            m_update = false;
            m_fireSpirit.updateIntro = false;
            m_fireSpirit.finishedIntro = true;

            var room = m_gameController.currentRoom as EmberCellarRoom;
            if (room != null)
            {
                room.turnOnExtremeEmbers();
            }

            // Tweens the distortion from its current strength to 0 over one second and switches
            // the effect off when done.
            DOTween.To(() => heatDistortion.WaveIntensity, (x) => heatDistortion.WaveIntensity = x, 0f, 1f).OnComplete(() =>
            {
                heatDistortion.enabled = false;
            });

            m_fireSpirit.gameHud.m_bossHealthView.gameObject.SetActive(true);
            m_fireSpirit.gameHud.m_bossHealthView.animateFill();

            m_fireSpirit.animator.PlayWithCallBack("intro-screech", () =>
            {
                // The spirit becomes invincible, and boss music starts, only after the screech
                // ends.
                m_fireSpirit.setInvincible(true);
                m_fireSpirit.animator.Play("idle-wisp");
                m_gameController.currentRoom.playBossMusic();
            });

            DOVirtual.DelayedCall(2f, () =>
            {
                m_fireSpirit.changeState(FireGhost.State.MOVE_DOWNWARD_SIDE_TO_SIDE);
            });
        }
    }
}
