/*
 * Acts as a drop target on the equipped-charm row. While a charm is being dragged it pulses an
 * overlay. On a drop it writes the dragged charm's key into the flashlight's charm list at this
 * target's sibling position, then refreshes the charm pages, the slot container and the main menu
 * HUD. A drop is applied only while the equipped container reports the menu open, but the floating
 * icon is removed in every case.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using GameDataEditor;

public class EquippedCharmDragContainer : CharmDragContainer
{
    public EquipCharmSlotContainer m_equipCharmSlotContainer;
    
    public CanvasGroup m_overlayCanvas;
    
    private Tweener m_overlayTween;

    public override void initialize()
    {
        base.initialize();

        m_overlayCanvas.gameObject.SetActive(false);
    }

    public override void activate(DraggableCharm p_draggableCharm)
    {
        base.activate(p_draggableCharm);
        
        if (m_overlayTween != null && m_overlayTween.IsActive())
        {
            m_overlayTween.Kill(true);
        }
        // Each activation restarts the overlay from transparent; its 0→1 fade over 0.5 s repeats
        // as a yoyo until deactivate kills it.
        m_overlayCanvas.alpha = 0f;
        m_overlayCanvas.gameObject.SetActive(true);
        m_overlayTween = m_overlayCanvas.DOFade(1f, 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    public override void deactivate()
    {
        base.deactivate();
        
        if (m_overlayTween != null && m_overlayTween.IsActive())
        {
            m_overlayTween.Kill(true);
        }
        m_overlayCanvas.alpha = 0f;
        m_overlayCanvas.gameObject.SetActive(false);
    }
    
    public override void OnDrop(PointerEventData p_eventData)
    {
        if (m_draggableCharm != null)
        {
            if (m_charmMenu.m_equippedCharmContainer.charmMenuOpen)
            {
                FlashlightState flashlightState = m_equipCharmSlotContainer.flashlightState;
                
                // This object's position among its siblings picks the entry in the flashlight's
                // charm list.
                int index = transform.GetSiblingIndex();
                
                if (flashlightState.charms.Count > index)
                {
                    flashlightState.charms[index] = m_draggableCharm.m_charmSlot.charmData.Key;
                }
                else
                {
                    
                    // Past the end of the list the key is appended rather than placed at index;
                    // with one entry and index 3, the charm lands at position 1.
                    flashlightState.charms.Add(m_draggableCharm.m_charmSlot.charmData.Key);
                }

                m_charmMenu.refreshCharmPages(flashlightState);
                m_equipCharmSlotContainer.refresh();
                m_mainMenuHud.refresh();
                AudioController.Play("UI-EquipCharm");
            }

            m_draggableCharm.destroyFloatingIcon();
        }
        
    }
}
