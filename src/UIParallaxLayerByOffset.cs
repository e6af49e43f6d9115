/*
 * Moves the layer's RectTransform instead of its texture. The base init still runs, and then the
 * starting size and position are stored. setNormalizedPosition moves x left by width times
 * position times m_offsetPercent.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIParallaxLayerByOffset : UIParallaxLayer
{
    [SerializeField]
    protected float m_offsetPercent;

    private Vector2 m_maxOffsetSize;
    private Vector2 m_originPosition;

    public override void init(UIParallaxGroup p_parallaxGroup)
    {
        base.init(p_parallaxGroup);

        m_maxOffsetSize = m_rect.sizeDelta;

        m_originPosition = m_rect.anchoredPosition;
    }

    public override void setNormalizedPosition(Vector2 p_normalizedPosition)
    {
        // For example, width 200, position 0.5 and percent 0.2 move the layer 20 units left of its
        // origin.
        float x = m_maxOffsetSize.x * p_normalizedPosition.x * m_offsetPercent;

        m_rect.anchoredPosition = new Vector2(m_originPosition.x - x, m_rect.anchoredPosition.y);
    }
}
