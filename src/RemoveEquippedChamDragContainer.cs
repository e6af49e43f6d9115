/*
 * Acts as a drop target that unequips a charm. activate fades a CanvasGroup overlay in over 0.25
 * s, and deactivate fades it out, hiding the overlay when the fade ends. Dropping a dragged charm
 * here removes that charm's key from the slot container's flashlight state. It then refreshes the
 * slot container, the charm menu pages and the main menu HUD in that order.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

public class RemoveEquippedChamDragContainer : CharmDragContainer
{
	public EquipCharmSlotContainer m_equipCharmSlotContainer;

	protected CanvasGroup m_overlay;
	protected Tweener m_overlayTween;

	public override void initialize()
	{
		base.initialize();

		if (m_charmMenu == null)
		{
			m_charmMenu = GameObject.FindObjectOfType<CharmMenu>();
		}

		m_overlay = this.GetComponent<CanvasGroup>();
		// The overlay stays hidden until a drag calls activate.
		m_overlay.gameObject.SetActive(false);
	}

	public override void activate(DraggableCharm p_draggableCharm)
	{
		base.activate(p_draggableCharm);

		if (m_overlayTween != null && m_overlayTween.IsActive())
		{
			// Completing a running fade-out runs its callback, which hides the overlay, so the
			// overlay is re-enabled only after this.
			m_overlayTween.Kill(true);
		}
		m_overlay.alpha = 0.0f;
		m_overlay.gameObject.SetActive(true);
		m_overlayTween = m_overlay.DOFade(1.0f, 0.25f);
	}

	public override void deactivate()
	{
		base.deactivate();

		if (m_overlayTween != null && m_overlayTween.IsActive())
		{
			m_overlayTween.Kill(true);
		}
		m_overlay.alpha = 1.0f;
		// The overlay is deactivated only after the fade-out finishes; this tween is stored,
		// so activate completes it before showing the overlay again.
		m_overlayTween = m_overlay.DOFade(0.0f, 0.25f).OnComplete(() =>
		{
			m_overlay.gameObject.SetActive(false);
		});
	}

	public override void OnDrop(PointerEventData p_eventData)
	{
		// A drop with no charm being dragged does nothing.
		if (m_draggableCharm)
		{
			PlayerData playerData = m_dataController.playerData;
			FlashlightState flashlightState = m_equipCharmSlotContainer.flashlightState;

			flashlightState.charms.Remove(m_draggableCharm.m_charmSlot.charmData.Key);

			m_equipCharmSlotContainer.refresh();
			m_charmMenu.refreshCharmPages(flashlightState);
			m_mainMenuHud.refresh();
		}
	}
}
