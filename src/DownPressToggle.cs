using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// An on/off switch drawn as a button that stays pressed down while on. A click flips it and calls
/// the click actions with the new state; setIsOn only shows a state, without calling them.
/// </summary>
public class DownPressToggle : MonoBehaviour, IPointerClickHandler
{
	public bool m_isOn;

	/// <summary>
	/// Shown while on (pressed down) and while off (raised).
	/// </summary>
	public GameObject m_onGraphic;
	public GameObject m_offGraphic;

	private event Action<bool> m_onClick = delegate (bool a) {};

	public void addOnClickAction(Action<bool> p_action)
	{
		m_onClick += p_action;
	}

	public void removeOnClickAction(Action<bool> p_action)
	{
		m_onClick -= p_action;
	}

	public void setIsOn(bool p_isOn)
	{
		m_isOn = p_isOn;
		refresh();
	}

	public void OnPointerClick(PointerEventData p_eventData)
	{
		if (!isActiveAndEnabled)
		{
			return;
		}

		setIsOn(!m_isOn);
		m_onClick(m_isOn);
	}

	private void refresh()
	{
		if (m_onGraphic != null)
		{
			m_onGraphic.SetActive(m_isOn);
		}

		if (m_offGraphic != null)
		{
			m_offGraphic.SetActive(!m_isOn);
		}
	}
}
