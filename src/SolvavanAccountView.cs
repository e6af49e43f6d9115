/*
 * Shows one saved player as a row with the username and the time and date of last play, both taken
 * from the stored timestamp. setPlayerData stores the data and draws it; updateView reads only
 * that stored data. The select button is hidden at start, and once clicked it hides itself and
 * raises Selected with this row.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Globalization;
using System.Linq;

public class SolvavanAccountView : ViewComponent
{
	public TextMeshProUGUI m_username;
	public TextMeshProUGUI m_timeOfDay;
	public TextMeshProUGUI m_lastPlayed;
	public Button m_button;

	PlayerData m_playerData;

	public event System.Action<SolvavanAccountView> Selected = (SolvavanAccountView a) => { };

	public PlayerData playerData
	{
		get
		{
			return m_playerData;
		}
	}

	public override void initialize()
	{
		base.initialize();
		m_button.onClick.AddListener(OnSelected);
		setSelectButtonActive(false);
	}

	public void setSelectButtonActive(bool p_active)
	{
		Utils.setActive(m_button, p_active);
	}

	public void setPlayerData(PlayerData p_playerData)
	{
		m_playerData = p_playerData;
		updateView();
	}

	public void updateView()
	{
		m_username.text = m_playerData.solvavanAccountData.username;
		// The timestamp is read as DateTime ticks and converted to local time.
		DateTime time = new System.DateTime(m_playerData.timestamp).ToLocalTime();
		m_timeOfDay.text = time.ToString("t", GetCurrentCultureInfo());
		m_lastPlayed.text = string.Format("<color=#8DCBE7>LAST PLAYED:</color>\n{0}", time.ToString("D", GetCurrentCultureInfo()));
	}

	void OnSelected()
	{
		setSelectButtonActive(false);
		Selected(this);
	}

	/// <summary>
	/// Looks for a culture whose English name equals the system language's enum name, then builds
	/// the specific culture for that culture's two-letter code; with no match it falls back to the
	/// current culture.
	/// </summary>
	public static CultureInfo GetCurrentCultureInfo()
	{
		var currentLanguage = Application.systemLanguage;
		var cultureInfo = CultureInfo.GetCultures(CultureTypes.AllCultures).FirstOrDefault(x => x.EnglishName.Equals(currentLanguage.ToString()));

		if (cultureInfo == null)
		{
			return CultureInfo.CurrentCulture;
		}

		return CultureInfo.CreateSpecificCulture(cultureInfo.TwoLetterISOLanguageName);
	}
}
