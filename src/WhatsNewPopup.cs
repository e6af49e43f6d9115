/*
 * Shows a paged popup of new-feature entries. open slides the popup up from below, brings the
 * mascot in after two seconds and shows the first entry. Next or the back button advances, and
 * advancing past the last entry or pressing Close closes the view. m_currentInfo indexes the
 * visible entry and starts at -1, so the first advance shows entry 0.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WhatsNewPopup : CnCView
{
	public RectTransform m_mascot;
	public CanvasGroup m_background;
	public RectTransform m_container;
	public RectTransform m_popupContainer;
	public List<WhatsNewInfo> m_info;

	public Button m_nextButton;
	public Button m_closeButton;

	public int m_currentInfo = 0;

	public override void open()
	{
		base.open ();

		m_mascot.gameObject.SetActive (false);
		Vector2 origin = m_popupContainer.anchoredPosition;
		// Starts the popup its own height below zero, then tweens it back to its saved position.
		m_popupContainer.anchoredPosition = new Vector2 (0.0f, -m_popupContainer.sizeDelta.y);
		m_popupContainer.DOAnchorPos (origin, 1f).SetEase (Ease.OutBack);

		DOVirtual.DelayedCall (2f, delegate {
			m_mascot.gameObject.SetActive(true);

			// Reuses origin to save the mascot's position, then tweens the mascot there from (0,0)
			// over 2 seconds.
			origin = m_mascot.anchoredPosition;
			m_mascot.anchoredPosition = new Vector2 (0.0f, 0.0f);
			m_mascot.DOAnchorPos(origin, 2f);
		});

		m_currentInfo = -1;
		goToNextInfo ();

		m_nextButton.onClick.AddListener (OnNext);
		m_closeButton.onClick.AddListener (OnClose);
	}

	public void Update()
	{
		if (backButtonPressed)
		{
			goToNextInfo ();
		}
	}

	private void goToNextInfo()
	{
		// With three entries, advancing from index 2 closes the view instead.
		if (m_currentInfo + 1 >= m_info.Count)
		{
			m_viewController.close (ViewDefinition.WHATS_NEW_SCREEN);
			return;
		}

		if (m_currentInfo >= 0 && m_currentInfo < m_info.Count)
		{
			m_info [m_currentInfo].setActive (false);
		}

		m_currentInfo ++;

		if (m_currentInfo >= 0 && m_currentInfo < m_info.Count)
		{
			m_info [m_currentInfo].setActive (true);
		}

		// With three entries, index 1 shows Next and index 2 swaps it for Close.
		if (m_currentInfo + 1 < m_info.Count)
		{
			Utils.setActive(m_closeButton, false);
			Utils.setActive(m_nextButton, true);
		}
		else
		{
			Utils.setActive(m_nextButton, false);
			Utils.setActive(m_closeButton, true);
		}
	}

	private void OnNext()
	{
		goToNextInfo ();
	}

	private void OnClose()
	{
		m_viewController.close (ViewDefinition.WHATS_NEW_SCREEN);
	}
}

/// <summary>
/// One page of the popup, shown or hidden by toggling its GameObject.
/// </summary>
[System.Serializable]
public class WhatsNewInfo
{
	public GameObject view;

	public void setActive(bool p_active)
	{
		view.SetActive (p_active);
	}
}
