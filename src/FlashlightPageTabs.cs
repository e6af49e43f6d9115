/*
 * Builds and tracks a row of flashlight tabs. init clears the old children and starts an empty
 * list, createTab appends a prefab instance bound to a flashlight id, and selectTab deselects the
 * old index and selects the new one.
 */
using System.Collections.Generic;
using UnityEngine;

public class FlashlightPageTabs : MonoBehaviour
{
    public RectTransform                    m_tabPrefab;
    private List<FlashlightTab>             m_tabs;
    private int                             m_selectedTab = -1;


    public void init()
    {
        // Destroy is deferred to the end of the frame, so childCount stays constant while this
        // loop runs.
        for (int i = transform.childCount - 1; i > -1; i--)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        m_tabs = new List<FlashlightTab>();
    }

    public void createTab(string p_flashlightId)
    {
        RectTransform tab = Instantiate(m_tabPrefab);
        // Passing false keeps the prefab's local layout values instead of preserving its world
        // position.
        tab.SetParent(transform, false);

        FlashlightTab flashlightTab = tab.GetComponent<FlashlightTab>();
        flashlightTab.setFlashlightId(p_flashlightId);

        m_tabs.Add(flashlightTab);
    }

    public void selectTab(int p_selectedTab)
    {
        // Both range checks let -1 or a stale index mean no selection, so nothing is deselected or
        // selected for an out-of-range value.
        if (m_selectedTab >= 0 && m_selectedTab < m_tabs.Count)
        {
            FlashlightTab flashlightTab = m_tabs[m_selectedTab];
            flashlightTab.OnDeselect();
        }

        m_selectedTab = p_selectedTab;

        if (m_selectedTab >= 0 && m_selectedTab < m_tabs.Count)
        {
            FlashlightTab flashlightTab = m_tabs[m_selectedTab];
            flashlightTab.OnSelected();
        }
    }
}
