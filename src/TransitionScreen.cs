/*
 * Plays the between-rooms map while the player runs in place, animating progress from the current
 * room's notch to the next. initialize collects the notches from the container's children and
 * shows a random hint. open resets the player and starts transitionAnimation, which sets finished
 * when done so other code can poll it.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using GameDataEditor;
using DG.Tweening;

public class TransitionScreen : CnCView
{
	public RectTransform m_roomNotchContainer;
	public RectTransform m_molliCursor;
	public RectTransform m_playerLight;
	public RoomTitleBehaviour m_roomTitle;

	public TextMeshProUGUI m_hintLabel;

	MapRoomNotch[] m_roomNotches = null;
	MapRoomNotch m_currentNotch = null;
	MapRoomNotch m_lastNotch = null;

	bool m_finished = false;
	public bool finished{get{return m_finished;}}

	public override void initialize(ApplicationController p_controller)
	{
		base.initialize(p_controller);

		m_finished = false;

		// Load map rooms.
		m_roomNotches = new MapRoomNotch[m_roomNotchContainer.childCount];
		// Notch index follows child order, so child i stands for room i.
		for (int i = 0; i < m_roomNotchContainer.childCount; i ++)
		{
			MapRoomNotch notch = m_roomNotchContainer.GetChild (i).GetComponent<MapRoomNotch> ();
			notch.initialize ();

			m_roomNotches [i] = notch;
		}

		// Set a random hint.
		GDEHintData data = GDEDataManager.GetRandom<GDEHintData> ();
		m_hintLabel.text = string.Format ("<color=white>-HINT-</color>\n{0}", data.hint);
	}

	public override void open()
	{
		m_transitionController.deactivateOverlay ();

		m_finished = false;
		Player player = m_gameController.player;
		player.cancelInvincibility ();
		player.facingDireciton = 1;
		player.position = new Vector2 (0.0f, m_gameController.currentRoom.getFloorYPos (1));
		player.animator.removeAllCallBacks ();
		player.animator.Play ("run");
		player.setToForeground ();

		// The light sits 0.3 units above the player, converted to pixels with pixelsPerUnit.
		m_playerLight.anchoredPosition = (player.position + new Vector2(0.0f,0.3f)) * m_viewController.pixelsPerUnit;

		StartCoroutine (transitionAnimation ());
	}

	IEnumerator transitionAnimation()
	{
		// Show previous rooms.
		for (int i = 0; i < m_gameController.gameState.totalRoomsCleared - 1; i ++)
		{
			MapRoomNotch notch = m_roomNotches [i];
			notch.setState (MapRoomNotch.State.COMPLETE);
		}

		// With totalRoomsCleared at 3, notches 0 and 1 were marked complete above and notch 2
		// animates here; at 0 the index is clamped to 0.
		int currentRoom = m_gameController.gameState.totalRoomsCleared - 1;
		if (currentRoom < 0) currentRoom = 0;;

		// Play current room notch.
		m_currentNotch = m_roomNotches [currentRoom];
		m_currentNotch.animateComplete ();

		m_roomTitle.setRoomTitle (currentRoom);

		m_molliCursor.anchoredPosition = Utils.getRect (m_currentNotch).anchoredPosition + new Vector2(0.0f,-22.0f);

		// Waits one frame at a time until the notch's completion animation reports finished.
		while (!m_currentNotch.finished)
		{
			yield return null;
		}

		// Play next room notch.
		m_roomTitle.animateRoomTitle (currentRoom + 1);
		// currentRoom + 1 must lie within the notch array.
		m_lastNotch = m_roomNotches [currentRoom + 1];

		float molliMoveDuration = 1.0f;
		m_molliCursor.DOAnchorPos (Utils.getRect (m_lastNotch).anchoredPosition + new Vector2 (0.0f, -22.0f), molliMoveDuration).SetEase (Ease.OutBack);

		// 1.0 - 1.0 gives zero seconds, so the next notch is selected while the cursor tween is
		// still running.
		yield return new WaitForSeconds (molliMoveDuration - 1.0f);

		m_lastNotch.setState (MapRoomNotch.State.SELECTED);

		// Holds the finished map on screen for 5 seconds before reporting finished.
		yield return new WaitForSeconds (5f);

		m_finished = true;
	}
}
