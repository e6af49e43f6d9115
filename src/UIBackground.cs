/*
 * Scrolls and fades the material of an Image or SpriteRenderer on the same object. The material is
 * looked up on first use and cached. When m_scroll is set, Update moves its texture offset by
 * direction times speed every frame. The offset goes back to zero on Start and on disable.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIBackground : MonoBehaviour
{
    [SerializeField]
    protected bool m_scroll;

    [SerializeField]
    protected float m_speed;

    [SerializeField]
    protected Vector2 m_direction;

    protected Material m_materialRef;

    protected Material m_material
    {
        get
        {
            if (m_materialRef == null)
            {
                Image uiImage = GetComponent<Image>();
                SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();

                if (null != uiImage)
                {
                    m_materialRef = uiImage.material;
                }

                // If a SpriteRenderer is present, it overrides an Image found above.
                if (null != spriteRenderer)
                {
                    m_materialRef = spriteRenderer.material;
                }
            }

            return m_materialRef;
        }
    }

    void Start()
    {
        resetBackground();
    }

    void OnDisable()
    {
        resetBackground();
    }

    public void fade(float p_from, float p_to, float p_duration)
    {
        Color c = m_material.GetColor("_Color");
        c.a = p_from;
        m_material.SetColor("_Color", c);
        m_material.DOFade(p_to, p_duration);
    }

    void Update()
    {
        if (m_scroll)
        {
            // For example, direction (1,0), speed 0.2 and 60 fps add 0.2/60, about 0.0033, to x
            // each frame.
            scrollBackground(m_direction * m_speed * Time.deltaTime);
        }
    }

    public void scrollBackground(Vector2 p_velocity)
    {
        m_material.mainTextureOffset += p_velocity;

        Vector2 offset = m_material.mainTextureOffset;

        // Each axis jumps back to 0 once it reaches ±1, which keeps the offset inside the range
        // (-1, 1).
        if (offset.x <= -1)
        {
            offset.x = 0;
        }

        if (offset.x >= 1)
        {
            offset.x = 0;
        }

        if (offset.y <= -1)
        {
            offset.y = 0;
        }

        if (offset.y >= 1)
        {
            offset.y = 0;
        }

        m_material.mainTextureOffset = offset;
    }

    public void resetBackground()
    {
        m_material.mainTextureOffset = Vector2.zero;
    }
}
