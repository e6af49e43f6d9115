/*
 * Shows one playable room at a time as a banner and lets the player step left and right through
 * the rooms before starting play. open builds matching lists of rooms and their bosses, restores
 * the saved index for the current game mode and wires the buttons. refresh then passes the
 * selected room to the game controller and saves the index back. The play and back buttons only
 * raise events for listeners elsewhere.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class LevelSelectMenu : CnCView
{
	/// <summary>
	/// The events start with empty delegates so the button handlers can invoke them without a null
	/// check.
	/// </summary>
	public event Action playAction = delegate{};
	public event Action backAction = delegate{};

	public Button			m_playButton;
	public Button			m_backButton;
	public Button			m_cycleRightButton;
	public Button			m_cycleLeftButton;
	public RectTransform	m_banner;
	public Image			m_bannerImage;
	public TextMeshProUGUI	m_bannerLabel;

	/// <summary>
	/// This index is used for both m_rooms and m_bosses. The two lists are filled together in open,
	/// so the same index gives a room and its boss.
	/// </summary>
	protected int m_currentIndex;
    protected List<GameDataEditor.GDERoomData> m_rooms;
    protected List<GameDataEditor.GDEBestiaryData> m_bosses;

    // Tweener
    private Tweener m_bannerPunch;

    public override void open()
	{
        m_rooms = new List<GameDataEditor.GDERoomData>();
        m_bosses = new List<GameDataEditor.GDEBestiaryData>();

        // roomCanBePlayed is read with the same index as roomOrder. The treasure room and
        // unplayable rooms are skipped, so list positions can differ from roomOrder positions.
        for(int i = 0; i < GameSettings.roomOrder.Count; ++i)
        {
            // Never show cauldron
            if (GameSettings.roomOrder[i].Equals(GameDataEditor.GDEItemKeys.Room_TreasureRoom))
                continue;

            if (!GameSettings.roomCanBePlayed[i])
                continue;

            GameDataEditor.GDERoomData roomData = new GameDataEditor.GDERoomData(GameSettings.roomOrder[i]);
            m_rooms.Add(roomData);

            // The boss is found by loading the room's prefab from Prefabs/Rooms/ plus its key and
            // reading m_bossName from its NormalRoom.
            GameObject roomGameObject = Utils.ToPrefab("Prefabs/Rooms/" + roomData.Key);
            NormalRoom room = roomGameObject.GetComponent<NormalRoom>();
            GameDataEditor.GDEBestiaryData bossData = new GameDataEditor.GDEBestiaryData(room.m_bossName);
            m_bosses.Add(bossData);
        }

        // SINGLE_ROOM mode restores the level index and any other mode restores the boss index,
        // each from its own slot in the saved menu data.
        m_currentIndex = m_gameController.m_gameMode == GameState.GameMode.SINGLE_ROOM ? m_dataController.playerData.levelSelectMenuData.currentLevelIndex : m_dataController.playerData.levelSelectMenuData.currentBossIndex;
		refresh();

		// The arrows hide at the ends. With 3 rooms and index 2 the right arrow is hidden and the
		// left is shown, and with index 0 the left arrow is hidden.
		m_cycleRightButton.gameObject.SetActive (m_currentIndex < m_rooms.Count - 1);
		m_cycleLeftButton.gameObject.SetActive (m_currentIndex > 0);

		// Listeners are added on every open, so removeListeners has to run before the next open or
		// each click fires its handler twice.
		m_playButton.onClick.AddListener(OnPlayButton);
		m_backButton.onClick.AddListener(OnBackButton);
		m_cycleRightButton.onClick.AddListener(OnCycleRight);
		m_cycleLeftButton.onClick.AddListener(OnCycleLeft);
	}

	public void removeListeners ()
	{
		m_playButton.onClick.RemoveListener (OnPlayButton);
		m_backButton.onClick.RemoveListener (OnBackButton);
		m_cycleRightButton.onClick.RemoveListener (OnCycleRight);
		m_cycleLeftButton.onClick.RemoveListener (OnCycleLeft);
	}

	private void refresh()
	{
        // Besides updating the banner, refresh sets the room the game will start in and saves the
        // index. The last room viewed is therefore the one play uses and the one shown on
        // reopening.
        m_gameController.m_startingRoomName = m_rooms[m_currentIndex].Key;
        m_bannerImage.sprite = Utils.ToSprite(m_rooms[m_currentIndex].banner);
        m_bannerLabel.text = m_gameController.m_gameMode == GameState.GameMode.SINGLE_ROOM ? m_rooms[m_currentIndex].name.ToUpper() : m_bosses[m_currentIndex].name.ToUpper();

        if (m_gameController.m_gameMode == GameState.GameMode.SINGLE_ROOM)
        {
            m_dataController.playerData.levelSelectMenuData.currentLevelIndex = m_currentIndex;
        }
        else
        {
            m_dataController.playerData.levelSelectMenuData.currentBossIndex = m_currentIndex;
        }
    }

	private void OnCycleRight()
	{
		m_currentIndex += 1;

        // Kill(true) completes a running banner punch before the banner changes, so the banner is
        // not left part way through it.
        if(m_bannerPunch != null && m_bannerPunch.IsActive())
            m_bannerPunch.Kill(true);

        refresh();

		m_cycleRightButton.gameObject.SetActive (m_currentIndex < m_rooms.Count - 1);
		m_cycleLeftButton.gameObject.SetActive (m_currentIndex > 0);
	}

	private void OnCycleLeft()
	{
		m_currentIndex -= 1;

        if (m_bannerPunch != null && m_bannerPunch.IsActive())
            m_bannerPunch.Kill(true);

        refresh();

		m_cycleRightButton.gameObject.SetActive (m_currentIndex < m_rooms.Count - 1);
		m_cycleLeftButton.gameObject.SetActive (m_currentIndex > 0);
	}

	private void OnPlayButton()
	{
		playAction();
	}

	private void OnBackButton()
	{
		backAction();
	}
}
