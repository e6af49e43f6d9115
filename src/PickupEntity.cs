/*
 * Shared behaviour for dropped pickups. startIdle makes the body kinematic, blocks collection and
 * plays a short jump; when the jump ends, the pickup becomes collectable and bobs above the floor.
 * While it bobs, a timer starts flickering the sprite and shadow after 3 s and destroys the pickup
 * at PHASE_OUT_TIME. startMoveToPlayer switches to a dynamic, gravity-free body pushed by an
 * impulse and stops the bobbing. Subclasses read m_pickupData in their trigger handlers and call
 * spawnPickupEffect when collected.
 */
using UnityEngine;
using GameDataEditor;
using DG.Tweening;

public class PickupEntity : Entity
{
    public GameObject m_pickupEffect;

    protected GDEPickupData m_pickupData;
    protected Rigidbody2D m_body;
    protected Collider2D m_collider;

    protected float m_floatHeight;
    protected float m_floatSpeed;
    protected float m_delta;

    protected Vector2 m_originPosition;
    protected bool m_floats;
    /// <summary>
    /// Subclass trigger handlers return early while this is false, for example during the startIdle
    /// jump.
    /// </summary>
    protected bool m_collidable;

    protected bool m_phasesOut;
    protected float m_phaseOutTimer;
    protected bool m_flicker;

    public const float PHASE_OUT_TIME = 8.0f;

    public override void initialize()
    {
        base.initialize();

        m_floats = false;
        m_collidable = true;
        m_phasesOut = false;
        m_flicker = false;

        m_phaseOutTimer = 0.0f;

        m_body = GetComponent<Rigidbody2D>();
        m_collider = GetComponent<Collider2D>();

        m_animator.Play("idle");
        m_renderer.enabled = true;

        transform.localScale = Vector3.one;

        m_overrideUpdate = false;
    }

    public virtual void startIdle()
    {
        m_body.bodyType = RigidbodyType2D.Kinematic;
        this.m_collidable = false;

        m_floats = false;
        m_phasesOut = true;

        // Bobbing is anchored at the current x and the room's floor y for this entity's floor, not
        // at the current y.
        m_originPosition = new Vector2(position.x, m_gameController.currentRoom.getFloorYPos(getFloor()));
        m_floatHeight = 0.05f;
        m_floatSpeed = 3.0f;
        m_delta = 0.0f;
        
        // Jumps to its own current position, a hop in place with height 1 lasting 0.5 s, linear.
        base.transform.DOJump(position, 1.0f, 1, 0.5f).SetEase(Ease.Linear).OnComplete(OnAfterJump);
    }

    private void OnAfterJump()
    {
        m_floats = true;
        m_collidable = true;
    }

    public override void update(float p_deltaTime)
    {
        base.update(p_deltaTime);

        if(m_floats)
        {
            m_delta += p_deltaTime * m_floatSpeed;
            // The offset is (sin + 1) × height, so with the defaults of 0.05 and 3.0 the pickup
            // moves between 0 and 0.1 above the origin.
            position = m_originPosition + new Vector2(0, (Mathf.Sin(m_delta) + 1) * m_floatHeight);

            // The phase-out timer only advances while floating, so startMoveToPlayer halts it by
            // clearing m_floats.
            m_phaseOutTimer += p_deltaTime;
            if (m_phaseOutTimer >= PHASE_OUT_TIME)
            {
                // Renderer and shadow are made visible again before destruction, whatever the
                // flicker state was.
                m_flicker = false;
                m_renderer.enabled = true;
                m_floats = false;

                if(m_shadow)
                {
                    m_shadow.gameObject.SetActive(true);
                }

                preDestroy();
                destroy();
            }
            else if (m_phaseOutTimer >= 3.0f)
            {
                m_flicker = true;
            }
        }

        if(m_flicker)
        {
            // Hidden on three of every four frames, and shown when the frame count is a multiple
            // of 4.
            if (GameTime.frameCount % 4 > 0)
            {
                m_renderer.enabled = false;

                if (m_shadow)
                {
                    m_shadow.gameObject.SetActive(false);
                }
            }
            else
            {
                m_renderer.enabled = true;

                if(m_shadow)
                {
                    m_shadow.gameObject.SetActive(true);
                }
            }
        }
    }

    public virtual void setPickupData(GDEPickupData p_pickupData)
    {
        m_pickupData = p_pickupData;
    }

    public virtual GDEPickupData getPickupData()
    {
        return m_pickupData;
    }

    public virtual void startMoveToPlayer(Vector2 p_startingForce, bool p_overrideUpdate = false)
    {
        m_floats = false;
        m_body.bodyType = RigidbodyType2D.Dynamic;
        // Gravity is zeroed, so only the impulse and any later forces move the pickup.
        m_body.gravityScale = 0.0f;
        m_body.AddForce(p_startingForce, ForceMode2D.Impulse);

        m_overrideUpdate = p_overrideUpdate;
    }

    public virtual void spawnPickupEffect()
    {
        GameObject pickupEffect = Instantiate(m_pickupEffect);
        // Placed at the renderer's world position, which includes the bobbing offset.
        pickupEffect.transform.position = m_renderer.transform.position;
    }
}
