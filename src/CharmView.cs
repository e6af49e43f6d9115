/*
 * Fills a charm's on-screen parts from its data and the player's state for it: name, description,
 * icon, CP value, lock icon and upgrade stars. Every UI reference is optional and is skipped when
 * unassigned. A hidden charm shows a placeholder name, icon and description. A click on the select
 * button raises selectedCharm with this view.
 */
using GameDataEditor;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharmView : ViewComponent
{
	public TextMeshProUGUI m_nameLabel;
	public TextMeshProUGUI m_descriptionLabel;
	public Image m_icon;
	public GameObject m_cpValueDisplay;
	public GameObject m_rareCpValueDisplay;
	public TextMeshProUGUI m_cpValueLabel;
	public TextMeshProUGUI m_rareCpValueLabel;
	public GameObject m_lockedIcon;
	public RectTransform m_upgradeStarView;
	public Button m_selectButton;

	protected GDECharmData m_charmData;
	protected CharmState m_charmState;

	public event System.Action<CharmView> selectedCharm = (charm) => { };

	// -------------------------------------------
    // Properties
    // -------------------------------------------

	public GDECharmData charmData
	{
		get { return m_charmData; }
	}

	public CharmState charmState
	{
		get { return m_charmState; }
	}

	// -------------------------------------------
	// Public
	// -------------------------------------------

	/// <summary>
	/// Called to refresh the data on this slot
	/// </summary>
	public void setCharm(GDECharmData p_charmData)
	{
		m_charmData = p_charmData;

		if (m_charmData == null)
        {
			Debug.LogFormat("Charm data null!");
        }

		// If no state is found, the error is logged and the method returns before any UI is
		// touched, leaving whatever the last call displayed.
		m_charmState = m_dataController.playerData.charmData.getCharmState(m_charmData.Key);

		if (m_charmState == null)
		{
			Debug.LogErrorFormat("Null charm state {0}", m_charmData.Key);

			return;
		}

		if (m_selectButton)
		{
			// Removing before adding keeps exactly one OnSelected listener however often setCharm
			// runs.
			m_selectButton.onClick.RemoveListener(OnSelected);
			m_selectButton.onClick.AddListener(OnSelected);
		}

		if (m_nameLabel)
        {
			if (m_charmState.hidden)
            {
				m_nameLabel.text = "???";
            }
			else if (string.IsNullOrEmpty(m_charmData.name))
            {
				m_nameLabel.text = "???";
            }
            else
            {
				m_nameLabel.text = m_charmData.name.ToUpper();
            }
        }
		
		if (m_descriptionLabel)
        {
			if (m_charmState.hidden)
            {
				m_descriptionLabel.text = m_charmState.getHiddenDescription();
			}
            else
            {
				m_descriptionLabel.text = m_charmState.getFormattedDescription();
            }
        }

        if (m_icon)
        {
			if (m_charmState.hidden)
            {
				m_icon.sprite = Utils.ToSprite("Charms/mystery-charm_24x24");
			}
            else
            {
				// When the icon path yields no sprite, the no-charm sprite is shown instead.
				Sprite iconSprite = Utils.ToSprite(m_charmData.icon);
				if (iconSprite == null)
				{
					m_icon.sprite = Utils.ToSprite("Charms/no-charm_24x24");
				}
				else
				{
					m_icon.sprite = iconSprite;
				}
            }
        }

        // Charms with any upgrades use the rare CP display and label; those with none use the
        // plain ones, and the other display is hidden.
        if (m_charmState.upgrades > 0)
        {
            if (m_cpValueDisplay)
            {
                m_cpValueDisplay.SetActive(false);
            }
            
            if (m_rareCpValueDisplay)
            {
                m_rareCpValueDisplay.SetActive(true);
            }

            if (m_rareCpValueLabel)
            {
                m_rareCpValueLabel.text = m_charmData.cp.ToString();
            }
        }
        else
        {
            if (m_cpValueDisplay)
            {
                m_cpValueDisplay.SetActive(true);
            }

            if (m_rareCpValueDisplay)
            {
                m_rareCpValueDisplay.SetActive(false);
            }

            if (m_cpValueLabel)
            {
                m_cpValueLabel.text = m_charmData.cp.ToString();
            }
        }

        if (m_lockedIcon)
        {
			m_lockedIcon.SetActive(!m_charmState.purchased);
        }

        if (m_upgradeStarView)
        {	
        	// All stars are first turned off and hidden. Then upgrades + 1 stars are shown, and
        	// each index below level is lit when the charm is purchased. Example: upgrades 2 and
        	// level 2 show three stars with the first two on; if unpurchased, all three are off.
        	// The view needs at least upgrades + 1 children.
        	for (int i = 0; i < m_upgradeStarView.childCount; i++)
        	{
        		Transform childStar = m_upgradeStarView.GetChild(i);
        		Toggle toggle = childStar.GetComponent<Toggle>();
				
        		toggle.isOn = false;
        		childStar.gameObject.SetActive(false);
        	}

        	for (int i = 0; i < m_charmState.upgrades + 1; i++)
        	{
        		Transform childStar = m_upgradeStarView.GetChild(i);
        		childStar.gameObject.SetActive(true);
        		Toggle toggle = childStar.GetComponent<Toggle>();
				
				toggle.isOn = m_charmState.level > i && m_charmState.purchased;
        	}
        }
	}

	// -------------------------------------------
    // Events
    // -------------------------------------------

	private void OnSelected()
    {
		selectedCharm(this);
    }
}
