/*
 * Drives a full-screen dark overlay with a resizable cutout, using DOTween to size the cutout so
 * the view closes down onto a point or opens out from one. Points come in world units and are
 * scaled by the view controller's pixelsPerUnit, and most entry points also shift them down by its
 * pixelOffset. setupOverlay switches both objects on and zeroes the cutout, and deactivateOverlay
 * undoes that. The opening tweens call deactivateOverlay when they finish, so the overlay hides
 * itself once fully open. The NoReset variants skip setup and keep the current activation state.
 */
using UnityEngine;
using DG.Tweening;


public class DarkOverlayController : Controller
{

	public Canvas m_canvas;
	public RectTransform m_cutout;
	public RectTransform m_overlay;

	/// <summary>
	/// Cutout edge length in pixels that the close methods start from and that open grows to. For
	/// example, open tweens sizeDelta from its current value up to 568x568.
	/// </summary>
	private float m_maxSize = 568f;

	public void setupOverlay ()
	{
		m_overlay.gameObject.SetActive (true);
		m_cutout.gameObject.SetActive (true);
		m_cutout.sizeDelta = Vector2.zero;
	}

	public void setCanvasOrder(int p_order)
	{
		m_canvas.sortingOrder = p_order;
	}

	public void animateCloseOnUIElement (Vector2 p_uiPoint, float duration, float p_radius = 0f)
	{
		setupOverlay ();
		// Unlike close, this placement applies no pixelOffset, so the scaled point is used as
		// given.
		m_cutout.anchoredPosition = p_uiPoint * m_viewController.pixelsPerUnit;
		m_cutout.sizeDelta = new Vector2 (m_maxSize,m_maxSize);
		m_cutout.DOSizeDelta (new Vector2 (p_radius, p_radius), duration);
	}

	public void close (Vector2 p_point, float p_duration, float p_radius = 0f)
	{
		setupOverlay ();
		m_cutout.anchoredPosition = p_point * m_viewController.pixelsPerUnit;
		m_cutout.anchoredPosition = m_cutout.anchoredPosition + Vector2.down * m_viewController.pixelOffset;
		m_cutout.sizeDelta = new Vector2 (m_maxSize,m_maxSize);
		m_cutout.DOSizeDelta (new Vector2 (p_radius, p_radius), p_duration);
	}

	/// <summary>
	/// p_point is not read here: the cutout shrinks from wherever it already sits, and the overlay
	/// is not reactivated.
	/// </summary>
	public void closeNoReset(Vector2 p_point, float p_duration, float p_radius = 0f, Ease ease = Ease.Linear) {
		m_cutout.DOSizeDelta (new Vector2 (p_radius, p_radius), p_duration).SetEase (ease);
	}

	public void openCircleInRadius(Vector2 p_point, float p_duration, float p_radius) {
		setupOverlay ();
		m_cutout.anchoredPosition = p_point * m_viewController.pixelsPerUnit;
		m_cutout.anchoredPosition = m_cutout.anchoredPosition + Vector2.down * m_viewController.pixelOffset;
		m_cutout.sizeDelta = Vector2.zero;
		// OutBack overshoots past p_radius for a moment before settling on it.
		m_cutout.DOSizeDelta (new Vector2 (p_radius, p_radius), p_duration).SetEase (Ease.OutBack);
	}

	public void open (Vector2 p_point, float p_duration)
	{
		setupOverlay ();
		openNoReset (p_point, p_duration, Ease.Linear);
	}

	public void  openNoReset(Vector2 p_point, float p_duration, Ease ease = Ease.Linear) {
		Vector2 cutoutSize = new Vector2 (m_maxSize, m_maxSize);
		m_cutout.anchoredPosition = p_point * m_viewController.pixelsPerUnit;
		m_cutout.anchoredPosition = m_cutout.anchoredPosition + Vector2.down * m_viewController.pixelOffset;
		// Once the cutout reaches full size, the whole overlay is switched off and the cutout is
		// reset to zero.
		m_cutout.DOSizeDelta (cutoutSize, p_duration).SetEase (ease).OnComplete(deactivateOverlay);
	}

	public void reveal(Vector2 p_point, float p_duration, Ease ease = Ease.Linear) {
		m_cutout.anchoredPosition = p_point * m_viewController.pixelsPerUnit;
		// Sized to twice the screen height rather than m_maxSize, e.g. 2160 on a 1080-pixel-tall
		// screen. No pixelOffset shift or setup is applied here.
		Vector2 cutoutSize = Screen.height * 2f * Vector2.one ;
		m_cutout.DOSizeDelta (cutoutSize, p_duration).SetEase (ease).OnComplete(deactivateOverlay);
	}

	public void deactivateOverlay ()
	{
		m_overlay.gameObject.SetActive (false);
		m_cutout.gameObject.SetActive (false);
		m_cutout.sizeDelta = Vector2.zero;
	}
}
