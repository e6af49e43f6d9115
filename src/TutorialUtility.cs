/*
 * Tutorial overlay that dims the screen and frames a point of interest; selectPoint fades the
 * background in and shows the frame.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialUtility : CnCView
{
	public CanvasGroup m_background;
	public RectTransform m_selectionRect;
	public Image m_selectBracket;

	private Tweener m_flashTween;

	public override void initialize(ApplicationController p_controller)
	{
		base.initialize (p_controller);

		m_background.alpha = 0f;
		m_selectionRect.anchoredPosition = Vector2.zero;
		m_selectionRect.gameObject.SetActive (false);
	}

	public void selectPoint(Vector2 p_point, Vector2 p_size)
	{
		if (m_background.alpha < 1.0f)
		{
			m_background.DOFade (1f, 0.5f);
		}

		m_selectionRect.gameObject.SetActive (true);
		// p_point is scaled from world units to pixels, but p_size is applied unscaled, so callers
		// pass the size in pixels.
		m_selectionRect.anchoredPosition = p_point * m_viewController.pixelsPerUnit;
		m_selectionRect.sizeDelta = p_size;

		m_selectBracket.color = ColorUtils.ToColor ("#ffee6b");
	}
}
