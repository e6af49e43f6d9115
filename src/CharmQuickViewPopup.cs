/*
 * Shows one charm in a popup and pages through its description text automatically, advancing one
 * page every two seconds and wrapping back to the first; an arrow pointer can be moved along x.
 */
using GameDataEditor;
using UnityEngine;

public class CharmQuickViewPopup : ViewComponent
{
	public CharmView m_charmView;

	public RectTransform m_arrowPointer;

	protected GDECharmData m_charmData;

	protected float m_pageDelay;
	protected float m_pageTimer;
	protected int m_currentPage;

	public override void initialize()
	{
		base.initialize();

		m_charmView.initialize();

		m_pageDelay = 2f;
	}
	
	public virtual void setCharm(GDECharmData p_charmData)
	{
		m_charmData = p_charmData;
		m_charmView.setCharm(m_charmData);

		m_currentPage = 1;
		m_pageTimer = 0f;
		m_charmView.m_descriptionLabel.pageToDisplay = m_currentPage;
	}
	
	private void Update()
	{
		m_pageTimer += Time.deltaTime;

		if (m_pageTimer >= m_pageDelay)
		{
			m_pageTimer = 0f;
			m_currentPage++;

			// Pages run from 1 to pageCount. With 3 pages, for example, the counter goes 1, 2, 3,
			// then 4 meets 3 + 1 and wraps to 1. ForceMeshUpdate makes the label redraw with the
			// new page.
			if (m_currentPage >= m_charmView.m_descriptionLabel.textInfo.pageCount + 1)
			{
				m_currentPage = 1;
			}

			m_charmView.m_descriptionLabel.pageToDisplay = m_currentPage;
			m_charmView.m_descriptionLabel.ForceMeshUpdate();
		}
	}

	public virtual void setPointerPosition(float p_x)
	{
		m_arrowPointer.position = new Vector3(p_x, m_arrowPointer.position.y, m_arrowPointer.position.z);
	}
}
