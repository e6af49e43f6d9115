/*
 * Drives child parallax layers from a ScrollRect. Awake collects every UIParallaxLayer below this
 * object and gives each one a reference to this group. Update then passes the scroll rect's
 * normalized position to every layer each frame. setParallaxPage initializes the tab view's tabs
 * and then jumps, or animates, to a page.
 */
using UnityEngine;
using UnityEngine.UI;
using MaterialUI;

public class UIParallaxGroup : MonoBehaviour
{
    public float speedModifier;

    [SerializeField]
    private ScrollRect m_scrollRect;

    public ScrollRect scrollRect { get { return m_scrollRect; } }

    [SerializeField]
    private TabView m_tabView;

    public TabView tabView { get { return m_tabView; } }

    [SerializeField]
    private bool m_autoMove;

    [SerializeField]
    private float m_autoMoveSpeed;

    public void setParallaxPage(int p_page, bool p_animate = false)
    {
        m_tabView.InitializeTabs();
        m_tabView.SetPage(p_page, p_animate);
    }

    private float m_time;
    private UIParallaxLayer[] m_layers;
    private bool m_scrolling;

    private void Awake()
    {
        // The layers are gathered only once here, so a layer added later is not driven.
        m_layers = GetComponentsInChildren<UIParallaxLayer>();

        for (int i = 0; i < m_layers.Length; ++i)
        {
            m_layers[i].init(this);
        }
    }

    private void Update()
    {
        for (int i = 0; i < m_layers.Length; ++i)
        {
            m_layers[i].setNormalizedPosition(m_scrollRect.normalizedPosition);
        }
    }
}
