/*
 * Serves as the base for drop targets of dragged charms. activate and deactivate record which
 * DraggableCharm is in play, and the pointer enter, exit and drop handlers are empty hooks for
 * subclasses. initialize looks up the CharmSlot on the same object and the main menu HUD view.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CharmDragContainer : ViewComponent,
    IPointerExitHandler,
    IPointerEnterHandler,
    IDropHandler
{
    /// <summary>
    /// Assigned by CharmMenu.refreshCharmPages right after it calls initialize.
    /// </summary>
    [HideInInspector]
    public CharmMenu m_charmMenu;
    [HideInInspector]
    public CharmSlot m_charmSlot;

    protected DraggableCharm m_draggableCharm;

    protected MainMenuHud m_mainMenuHud;

    public override void initialize()
    {
        base.initialize();

        m_charmSlot = GetComponent<CharmSlot>();

        m_mainMenuHud = m_viewController.getView<MainMenuHud>(ViewDefinition.MAIN_MENU_HUD);
    }
    
    public virtual void activate(DraggableCharm p_draggableCharm)
    {
        m_draggableCharm = p_draggableCharm;
    }

    public virtual void deactivate()
    {
        m_draggableCharm = null;
    }

    #region IPointerHandler

    public virtual void OnPointerEnter(PointerEventData p_eventData)
    {
    }

    public virtual void OnDrop(PointerEventData p_eventData)
    {
    }

    public virtual void OnPointerExit(PointerEventData p_eventData)
    {
    }

    #endregion
}
