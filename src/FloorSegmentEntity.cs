/*
 * Represents one platform tile. It works out its world-space corners from its box collider, can
 * flash a looping coloured overlay, and can retract or solidify with an animation. Retract and
 * solidify each schedule a callback, timed from the current animation length, that shakes the
 * screen, spawns short-lived dust and switches the collider. Retract also drops any enemy standing
 * above the tile. FloorEntity drives these calls in pairs and reads the collider.
 */
using BlendModes;
using DG.Tweening;
using UnityEngine;

public class FloorSegmentEntity : Entity
{
    public Transform m_dustFxPrefab;
    public Transform m_overlay;
    private SpriteRenderer m_overlayRenderer;
    private BlendModeEffect m_overlayBlendMode;
    private Tweener m_overlayBlink;

    private BoxCollider2D m_collider;

    private Vector2 m_topLeft;
    private Vector2 m_topRight;
    private Vector2 m_bottomLeft;
    private Vector2 m_bottomRight;
    
    public BoxCollider2D collider2D { get { return m_collider; } }
    public Vector2 topLeft { get { return m_topLeft; } }
    public Vector2 topRight { get { return m_topRight; } }
    public Vector2 bottomLeft { get { return m_bottomLeft; } }
    public Vector2 bottomRight { get { return m_bottomRight; } }
    /// <summary>
    /// Each of these reads the x or y of one corner, which matches the box edge only while the
    /// transform is not rotated.
    /// </summary>
    public float top { get { return topRight.y; } }
    public float bottom { get { return bottomRight.y; } }
    public float right { get { return topRight.x; } }
    public float left { get { return topLeft.x; } }

    public override void initialize()
    {
        base.initialize();
        m_collider = GetComponent<BoxCollider2D>();

        // The overlay is optional. Hiding it and zeroing its alpha here leaves it invisible until
        // blink.
        if (m_overlay)
        {
            m_overlayRenderer = m_overlay.GetComponent<SpriteRenderer>();
            m_overlayBlendMode = m_overlay.GetComponent<BlendModeEffect>();
            m_overlayRenderer.gameObject.SetActive(false);
            m_overlayRenderer.color = new Color(1, 1, 1, 0);
        }

        // The corners are computed only once, so they go stale if the segment moves afterwards.
        if (m_collider)
        {
            calculateSides();
        }
    }

    // For signifying when a foe will land on this space
    public void blink(Color p_color, BlendMode p_blendMode)
    {
        if (m_overlay)
        {
            // Spawn Overlay
            m_overlayRenderer.gameObject.SetActive(true);
            m_overlayRenderer.color = p_color;
            m_overlayBlendMode.BlendMode = p_blendMode;
            // With -1 loops and Yoyo, the alpha fades to 0 over 0.1 s and back again forever, so
            // the tile flickers until stopBlink kills the tween.
            m_overlayBlink = m_overlayRenderer.DOFade(0f, 0.1f).SetLoops(-1, LoopType.Yoyo);
        }
    }

    public void stopBlink()
    {
        // This runs only while a blink tween is still live. Kill(true) completes the tween first,
        // then the colour is reset and the overlay hidden, which restores the state initialize
        // left.
        if (m_overlayBlink != null && m_overlayBlink.IsActive())
        {
            m_overlayBlink.Kill(true);
            m_overlayRenderer.color = new Color(1, 1, 1, 0);
            m_overlayRenderer.gameObject.SetActive(false);
        }
    }

    public void retract()
    {
        m_animator.Play("retract");

        // The callback fires 0.12 s before the retract animation ends, so the shake, dust and
        // collider removal line up with its last frames. The true argument makes the delay ignore
        // the time scale.
        DOVirtual.DelayedCall(m_animator.GetCurrentAnimationLength() - 0.12f, () =>
        {
            m_effectsController.ScreenShake(1f);
            Transform lDust = Object.Instantiate(m_dustFxPrefab);
            lDust.position = transform.position;
            Object.Destroy(lDust.gameObject, 0.6f);
            m_collider.enabled = false;

            // Check for entites and have them fall if any are present
            RaycastHit2D[] hits = Physics2D.RaycastAll(this.position, Vector2.up, 1f);
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].transform && hits[i].transform.parent)
                {
                    EnemyEntity lEntityInArea = hits[i].transform.parent.GetComponentInParent<EnemyEntity>();
                    if (lEntityInArea)
                    {
                        lEntityInArea.fallToNextFloor();
                    }
                }
            }
        }, true);
    }

    public void solidify()
    {
        m_animator.Play("solidify");

        // Unlike retract's early cue, solidify waits the full animation length before turning the
        // collider back on.
        DOVirtual.DelayedCall(m_animator.GetCurrentAnimationLength(), () =>
        {
            m_effectsController.ScreenShake(1f);
            Transform lDust = Object.Instantiate(m_dustFxPrefab);
            lDust.position = transform.position;
            Object.Destroy(lDust.gameObject, 0.6f);
            m_collider.enabled = true;
        }, true);
    }

    public void changeLayer(LayerMask p_layer)
    {
        // gameObject.layer takes a layer index, and the LayerMask converts to its raw value, so
        // p_layer must hold an index rather than a bit mask.
        this.gameObject.layer = p_layer;
    }

    public LayerMask getlayer()
    {
        return this.gameObject.layer;
    }

    protected override void createShadow()
    {
    }

    public override void updateShadow(float p_deltaTime)
    {
    }

    void calculateSides()
    {
        // Box edges are computed in local space first: an offset of (0, 0.1) and a size of (1,
        // 0.25) give top 0.225 and bottom -0.025. TransformPoint then applies position, rotation
        // and scale.
        float lTop = m_collider.offset.y + m_collider.size.y / 2;
        float lBottom = m_collider.offset.y - m_collider.size.y / 2;
        float lLeft = m_collider.offset.x - m_collider.size.x / 2;
        float lRight = m_collider.offset.x + m_collider.size.x / 2;

        m_topLeft = transform.TransformPoint(new Vector3(lLeft, lTop, 0f));
        m_topRight = transform.TransformPoint(new Vector3(lRight, lTop, 0f));
        m_bottomLeft = transform.TransformPoint(new Vector3(lLeft, lBottom, 0f));
        m_bottomRight = transform.TransformPoint(new Vector3(lRight, lBottom, 0f));
    }
}
