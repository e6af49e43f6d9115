/*
 * Scrolls one Image's material texture sideways in step with its parallax group. init caches the
 * image, zeroes the material offset and stores the sprite's inverse pixel size.
 * setNormalizedPosition then sets the x offset from the scroll position while keeping y. Disabling
 * the layer resets the offset.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIParallaxLayer : MonoBehaviour
{
    [SerializeField]
    protected float m_scrollSpeed;

    protected RectTransform m_rect;
    protected Image m_image;
    protected Material m_parallaxMaterial;
    protected Vector2 m_pixelSize;
    protected Vector2 m_pixelToUnit;
    protected Vector2 m_lastNormalizedPosition;
    protected Vector2 m_offset;
    protected UIParallaxGroup m_parallaxGroup;

    private void Awake()
    {
    }

    public virtual void init(UIParallaxGroup p_parallaxGroup)
    {
        m_rect = GetComponent<RectTransform>();

        m_image = GetComponent<Image>();

        m_parallaxMaterial = m_image.material;

        m_parallaxMaterial.mainTextureOffset = Vector2.zero;

        m_pixelSize = new Vector2(m_image.sprite.rect.width, m_image.sprite.rect.height);

        // Converts pixels to UV units; for example, a sprite 512 px wide gives 1/512 per pixel.
        m_pixelToUnit = new Vector2(1 / m_pixelSize.x, 1 / m_pixelSize.y);

        m_parallaxGroup = p_parallaxGroup;
    }

    public virtual void setNormalizedPosition(Vector2 p_normalizedPosition)
    {
        // For example, position x 0.5, modifier 1, speed 256 and a 512 px sprite give 0.5 * 1 *
        // 256 / 512 = 0.25 of the texture width.
        float x = p_normalizedPosition.x * m_parallaxGroup.speedModifier * m_scrollSpeed * m_pixelToUnit.x;
        Vector2 newOffset = new Vector2(x, m_parallaxMaterial.mainTextureOffset.y);
        m_parallaxMaterial.mainTextureOffset = newOffset;
    }

    public virtual void onStartedScrolling()
    {

    }

    public virtual void onStoppedScrolling()
    {

    }

    private void OnDisable()
    {
        m_parallaxMaterial.mainTextureOffset = Vector2.zero;
    }
}
