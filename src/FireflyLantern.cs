/*
 * Orbits a ring of firefly entities around a point below the lantern. Entering a room spawns the
 * orbs stacked at the lantern's position. A two-second tween then grows the ring radius from zero
 * to RADIUS while Update drags the ring centre toward the lantern. When the tween completes,
 * Update switches to steady orbiting driven by accumulated game time. Sorting layer and order are
 * passed on to the orbs, and leaving the room or destroying the lantern destroys them.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class FireflyLantern : FlashlightEntity
{
    public const float CENTER_OFFSET_Y = 0.6f;
    public const float RADIUS = 0.7f;
    public const float SPEED = 180f;
    public const int ORB_COUNT = 3;

    public Firefly           m_orbPrefab;

    /// <summary>
    /// Example: an entity position of (2, 3) gives a ring centre of (2, 2.4).
    /// </summary>
    protected Vector2        center { get { return position + (Vector2.down * CENTER_OFFSET_Y); } }

    protected List<Firefly>  m_orbs;
    protected float          m_delta;
    protected bool           m_startAnimFinished;
    protected bool           m_updateStartAnim;
    protected float          m_startAnimRadius;
    protected Vector3        m_startCenter;



    public override void     applyFlashlight(GameDataEditor.GDEFlashlightData p_flashlightData, int p_upgradeLevel)
    {
        base.applyFlashlight(p_flashlightData, p_upgradeLevel);

        m_startAnimFinished = false;

        // Parented to the player's sprite renderer with zero local offset so the lantern follows
        // the player.
        transform.SetParent(m_player.spriteRenderer.transform);
        transform.localPosition = Vector2.zero;
        scaleX = 1f;
        m_animator.Play("idle");
        m_orbs = new List<Firefly>();

        // The drop bonus is added to the shared game state, not assigned, and applies only at
        // levels 3 (+0.3) and 4 (+0.5).
        if(flashlightState.id.Equals(GameDataEditor.GDEItemKeys.Flashlight_FireflyLantern))
        {
            if (m_upgradeLevel == 3)
            {
                m_gameController.gameState.soulBigDropMultiplier += 0.3f;
            }
            else if(m_upgradeLevel == 4)
            {
                m_gameController.gameState.soulBigDropMultiplier += 0.5f;
            }
        }
    }

    public override void     setActive(bool p_active)
    {
        if (m_orbs != null)
        {
            for (int orbIndex = 0; orbIndex < m_orbs.Count; orbIndex++)
            {
                m_orbs[orbIndex].setActive(p_active);
            }
        }
        // Orbs are toggled even when the lantern has no renderer; the lantern's shadow is toggled
        // only together with its renderer.
        if (m_renderer)
        {
            m_renderer.enabled = p_active;
            m_shadowRenderer.enabled = p_active;
        }
    }

    public override void     setSortingLayer(string p_name)
    {
        base.setSortingLayer(p_name);
        sortingLayer = p_name;
        updateSortingLayer();
    }

    public override void     setSortingOrder(int p_order)
    {
        base.setSortingOrder(p_order);
        // The lantern is drawn one below the requested order and the orbs at that order: order 10
        // puts the lantern at 9 and each orb at 10.
        sortingOrder = p_order - 1;
        updateSortingOrder();
    }

    public override void     update(float p_deltaTime)
    {
    }

    private void             updateSortingLayer()
    {
        for (int orbIndex = 0; orbIndex < m_orbs.Count; orbIndex++)
        {
            m_orbs[orbIndex].setSortingLayer(sortingLayer);
        }
    }

    private void             updateSortingOrder()
    {
        for (int orbIndex = 0; orbIndex < m_orbs.Count; orbIndex++)
        {
            m_orbs[orbIndex].setSortingOrder(sortingOrder + 1);
        }
    }

    protected override void Update()
    {
        // Start phase: the centre moves toward the lantern at SPEED units per second, the radius
        // comes from the tween, and the orbit phase is taken from Time.time.
        if (m_startAnimFinished == false && m_updateStartAnim == true)
        {
            float speed = SPEED;
            m_startCenter = Vector3.MoveTowards(m_startCenter, center, speed * Time.deltaTime);
            orb3DMovementXY(m_startCenter, m_startAnimRadius, speed, Time.time);
        }
        if (m_startAnimFinished == true)
        {
            // Steady phase: m_delta is never reset, so the orbit angle continues from its
            // accumulated value across rooms.
            m_delta += GameTime.delta;
            orb3DMovementXY(center, RADIUS, SPEED, m_delta);
        }
    }

    private void             orb3DMovementXY(Vector3 p_center, float radius, float speed, float time)
    {
        for (int orbIndex = 0; orbIndex < m_orbs.Count; orbIndex++)
        {
            // Integer division spreads the orbs evenly, so three orbs sit at 0, 120 and 240
            // degrees. The whole ring advances time * speed degrees, which is half a turn per
            // second at SPEED 180, and the angle is rounded to whole degrees.
            float degrees = (360/ m_orbs.Count) * orbIndex;
            Firefly orb = m_orbs[orbIndex];
            Vector3 _pos = GetCirclePointXY(p_center, radius, Mathf.RoundToInt(degrees + time * speed));
            orb.position = _pos;
            if(m_player)
                orb.rendererScaleX = m_player.character.LastFacedDirection;
        }
    }

    public override void     OnEnterRoom()
    {
        m_startAnimFinished = false;
        m_updateStartAnim = true;
        // The radius starts at zero so the orbs begin stacked together; the OutBack ease
        // overshoots RADIUS slightly before settling at 0.7.
        m_startAnimRadius = 0;
        m_startCenter = m_renderer.transform.position;
        createOrbs();
        updateSortingLayer();
        updateSortingOrder();
        DOTween.To(() => m_startAnimRadius, x => m_startAnimRadius = x, RADIUS, 2f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            m_startAnimFinished = true;
            m_updateStartAnim = false;
        });
    }

    public override void     OnExitRoom()
    {
        destroyOrbs();
    }

    public void              createOrbs()
    {
        // Destroying first means a repeated call does not leave the previous set of orbs alive.
        destroyOrbs();
        m_orbs = new List<Firefly>();
        for (int orbIndex = 0; orbIndex < ORB_COUNT; orbIndex++)
        {
            int degrees = 360 / ORB_COUNT * orbIndex;
            // Radius 0 places every orb exactly at m_startCenter; the start tween spreads them
            // out.
            Vector3 _pos = GetCirclePointXY(m_startCenter, 0, degrees);
            Firefly firefly = m_gameController.currentRoom.spawnEntity<Firefly>(m_orbPrefab, false);
            firefly.setUpgradeLevel(m_upgradeLevel);
            firefly.position = _pos;
            m_orbs.Add(firefly);
        }
    }

    /// <summary>
    /// Sine for x and cosine for y put 0 degrees straight above the centre, with angles increasing
    /// clockwise: 90 degrees at radius 0.7 gives centre + (0.7, 0).
    /// </summary>
    private Vector3          GetCirclePointXY(Vector3 center, float radius, int a)
    {
        float ang = a;
        Vector3 pos;
        pos.x = center.x + radius * Mathf.Sin(ang * Mathf.Deg2Rad);
        pos.y = center.y + radius * Mathf.Cos(ang * Mathf.Deg2Rad);
        pos.z = center.z;
        return pos;
    }

    public void              destroyOrbs()
    {
        if (m_orbs != null)
        {
            if (m_orbs.Count > 0)
            {
                // Entries that are already null or killed are dropped first, so destroy is called
                // only on live orbs.
                m_orbs.RemoveAll(x => x == null || x.m_killed == true);
                for (int orbIndex = 0; orbIndex < m_orbs.Count; orbIndex++)
                {
                    m_orbs[orbIndex].destroy();
                }
            }
        }
    }

    public override void     destroy()
    {
        destroyOrbs();
        base.destroy();
    }

    public override void applyFlashlightForPreview(GameDataEditor.GDEFlashlightData p_flashlightData, int p_upgradeLevel, SpriteAnimation p_playerAnimator)
    {
        base.applyFlashlightForPreview(p_flashlightData, p_upgradeLevel, p_playerAnimator);

        // Preview skips the intro: orbs are instantiated under the lantern at full radius, and
        // Update starts orbiting them at once.
        m_startAnimFinished = true;
        m_animator.Play("idle");
        m_orbs = new List<Firefly>();
        for (int orbIndex = 0; orbIndex < ORB_COUNT; orbIndex++)
        {
            int degrees = 360 / ORB_COUNT * orbIndex;
            Vector3 _pos = GetCirclePointXY(center, RADIUS, degrees);
            Transform orbTransform = Instantiate(m_orbPrefab.transform);
            orbTransform.SetParent(transform);
            orbTransform.position = _pos;
            Firefly orb = orbTransform.GetComponent<Firefly>();
            orb.initialize();
            m_orbs.Add(orb);
        }
    }

    public override void updateFlashlightTv(float p_deltaTime)
    {
        update(p_deltaTime);
    }
}
