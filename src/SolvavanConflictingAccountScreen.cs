/*
 * Lets the player pick one of several account slots and load it. setAccounts binds each slot view
 * to a PlayerData, subscribes to its selection and makes the first slot active. OnSelected tracks
 * the active slot, and the load button disables every control and raises LoadedSolvavanAccount
 * with the active slot's data. setAccounts must run before the load button is pressed, since
 * m_activeAccount is only assigned there.
 */
using System;
using System.Collections.Generic;
using GameDataEditor;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Screen for choosing which of several saved accounts to load. Raises LoadedSolvavanAccount with the
/// chosen account's data.
/// </summary>
public class SolvavanConflictingAccountScreen : View
{
	public Button m_loadButton;
	public List<SolvavanAccountView> m_accounts;

	public event Action<PlayerData> LoadedSolvavanAccount = (PlayerData a) => { };

	protected SolvavanAccountView m_activeAccount;

	public override void open()
	{
		base.open ();

		m_loadButton.onClick.AddListener (OnLoadButton);
	}

	public void setAccounts(List<PlayerData> m_playerDatas)
	{
		// m_playerDatas needs at least as many entries as there are slot views, or indexing
		// throws.
		for (int i = 0; i < m_accounts.Count; i++)
		{
			m_accounts [i].initialize ();
			m_accounts [i].Selected += OnSelected;
			m_accounts [i].setPlayerData (m_playerDatas [i]);
		}

		m_activeAccount = m_accounts [0];
		resetAccountButtons ();
	}

	public void resetAccountButtons()
	{
		for (int i = 0; i < m_accounts.Count; i++)
		{
			// Only the active slot hides its select button; every other slot shows one.
			m_accounts [i].setSelectButtonActive (m_activeAccount != m_accounts [i]);
		}
	}

	private void OnSelected(SolvavanAccountView p_solvavanAccount)
	{
		m_activeAccount = p_solvavanAccount;
		resetAccountButtons ();
	}

	private void OnLoadButton()
	{
		for (int i = 0; i < m_accounts.Count; i++)
		{
			m_accounts [i].m_button.interactable = false;
		}

		m_loadButton.interactable = false;
		LoadedSolvavanAccount (m_activeAccount.playerData);
	}
}
