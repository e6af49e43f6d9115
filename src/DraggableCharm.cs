/*
 * Lets the icon of an active, purchased charm be dragged out of its slot over a shared drag area.
 * setDragElements must be called before any drag, because the begin and end handlers use the area
 * and the container list. The menu's currentDraggingCharm is shared state: only one icon drags at
 * a time, and a drag whose icon no longer matches it is abandoned. On release the icon tweens back
 * to where it started and is put back into its slot.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class DraggableCharm : ViewComponent, IEventSystemHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    public CharmMenu m_charmMenu;
    public CharmSlot m_charmSlot;

    protected RectTransform m_dragArea;
    protected List<CharmDragContainer> m_dragContainers;
    /// <summary>
    /// The sibling index and world position are saved so the icon can return to the same place in
    /// its slot's hierarchy.
    /// </summary>
    protected int m_iconSiblingIndex;
    protected RectTransform m_currentCharm;
    protected Vector2 m_iconOriginPosition;

    public override void initialize()
    {
        base.initialize();

        m_charmSlot = GetComponent<CharmSlot>();
    }

    public void destroyFloatingIcon()
    {
        if (m_currentCharm)
        {
            Destroy(m_currentCharm.gameObject);
        }
    }

    public void setDragElements(RectTransform p_dragArea, List<CharmDragContainer> p_dragContainers)
    {
        m_dragArea = p_dragArea;

        m_dragContainers = p_dragContainers;
    }

    public void OnBeginDrag(PointerEventData p_eventData)
    {
        // Nothing happens while the menu is inactive or any other drag is in progress.
        if (!m_charmMenu.charmMenuActive || m_charmMenu.currentDraggingCharm != null)
        {
            return;
        }

        if (m_charmSlot.active && m_charmSlot.charmState.purchased)
        {
            m_charmSlot.stopIconBobble();

            m_currentCharm = m_charmSlot.charmIconRect;

            m_iconOriginPosition = m_currentCharm.position;

            m_iconSiblingIndex = m_currentCharm.GetSiblingIndex();

            // With worldPositionStays true, the icon keeps its place on screen while it is lifted
            // out of the slot's layout.
            m_currentCharm.SetParent(m_dragArea, true);

            m_charmMenu.currentDraggingCharm = m_currentCharm;

            // Only containers that are empty or hold an unlocked slot are activated;
            // deactivateDragContainers applies the same test.
            for (int i = 0; i < m_dragContainers.Count; ++i)
            {
                if (m_dragContainers[i].m_charmSlot == null)
                {
                    m_dragContainers[i].activate(this);
                }
                else if(!m_dragContainers[i].m_charmSlot.locked)
                {
                    m_dragContainers[i].activate(this);
                }
            }

            AudioController.Play("UI-ClickGrab");
        }
        else
        {
            // An inactive or unpurchased slot jiggles instead, and no drag starts.
            m_charmSlot.startLockedJiggle();
        }
    }

    public void OnDrag(PointerEventData p_eventData)
    {
        // If the menu closed or another charm took over, this icon is returned to its slot and the
        // drag abandoned.
        if (m_currentCharm && (!m_charmMenu.charmMenuActive || m_charmMenu.currentDraggingCharm != m_currentCharm))
        {
            m_currentCharm.SetParent(m_charmSlot.transform, true);

            m_currentCharm.SetSiblingIndex(m_iconSiblingIndex);

            m_currentCharm.position = m_iconOriginPosition;

            if (m_charmMenu.currentDraggingCharm == m_currentCharm)
            {
                m_charmMenu.currentDraggingCharm = null;

                deactivateDragContainers();
            }

            m_currentCharm = null;
        }

        if (m_currentCharm)
        {
            // The pointer is converted to world space through the game screen's camera, since the
            // icon is positioned in world coordinates.
            Vector2 mousePosition = m_gameScreen.cam.ScreenToWorldPoint(Input.mousePosition);

            m_currentCharm.position = mousePosition;
        }
    }

    public void OnEndDrag(PointerEventData p_eventData)
    {
        if (m_currentCharm)
        {
            // State is cleared only when the return tween completes, so currentDraggingCharm stays
            // set for that quarter second and blocks a new drag.
            m_currentCharm.DOMove(m_iconOriginPosition, 0.25f).OnComplete(() =>
            {
                m_currentCharm.SetParent(m_charmSlot.transform, true);

                m_currentCharm.SetSiblingIndex(m_iconSiblingIndex);

                if (m_charmSlot.selectToggle.isOn)
                {
                    m_charmSlot.startIconBobble();
                }

                m_currentCharm = null;

                m_charmMenu.currentDraggingCharm = null;
            });

            deactivateDragContainers();

            AudioController.Play("UI-ClickDrop");
        }
    }

    /// <summary>
    /// The drop targets that OnBeginDrag activated: those empty or holding an unlocked slot.
    /// </summary>
    private void deactivateDragContainers()
    {
        for (int i = 0; i < m_dragContainers.Count; ++i)
        {
            if (m_dragContainers[i].m_charmSlot == null)
            {
                m_dragContainers[i].deactivate();
            }
            else if (!m_dragContainers[i].m_charmSlot.locked)
            {
                m_dragContainers[i].deactivate();
            }
        }
    }
}
