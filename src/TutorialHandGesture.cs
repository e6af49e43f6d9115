/*
 * Animates a tutorial hand that fades in, presses down, slides from a start to an end position and
 * fades out, optionally looping, while leaving a trail of short-lived arrows along its path.
 * playHandGesture picks one movement direction and builds the DOTween sequence. Its callbacks
 * toggle m_spawnPointers, which Update reads each frame to spawn an arrow after each 16 units of
 * travel. killGesture stops the sequence and hides the hand.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TutorialHandGesture : ViewComponent
{
	public const float GESTURE_SPEED = 1f;
	public const float MAX_DISTANCE_BEFORE_SPAWN_POINTER = 16f;

	public RectTransform m_hand;
	public Image m_handImage;
	public CanvasGroup m_handCanvasGroup;

	public Sprite m_handFingerUp;
	public Sprite m_handFingerDown;
	public RectTransform m_pointerPrefab;

	/// <summary>
	/// True only between the finger-down callback and the sequence's completion.
	/// </summary>
	private bool m_spawnPointers = false;
	public bool m_isMovingUp = false;
	public bool m_isMovingDown = false;
	public bool m_isMovingRight = false;
	public bool m_isMovingLeft = false;
	/// <summary>
	/// Hand position at the last arrow spawn; Update measures travel from here.
	/// </summary>
	private Vector2 m_handPointerLastPosition;

	private Sequence m_handSequence;

	public void killGesture()
	{
		if (m_handSequence != null && m_handSequence.IsActive ())
		{
			// Kill(true) completes the sequence before killing it.
			m_handSequence.Kill (true);
		}

		m_handImage.sprite = m_handFingerUp;
		m_handCanvasGroup.alpha = 0f;
	}

	public void playHandGesture(Vector2 p_startPos, Vector2 p_endPos, bool p_loop = true)
	{
		if (m_handSequence != null && m_handSequence.IsActive ())
		{
			m_handSequence.Kill (true);
		}

		m_isMovingUp = false;
		m_isMovingDown = false;
		m_isMovingRight = false;
		m_isMovingLeft = false;
		m_spawnPointers = false;

		// Horizontal movement takes precedence: start (0,0) to end (100,50) sets only
		// m_isMovingRight. Equal positions set no flag, so no arrows spawn.
		if (p_startPos.x > p_endPos.x)
		{
			m_isMovingLeft = true;
		}
		else if (p_startPos.x < p_endPos.x)
		{
			m_isMovingRight = true;
		}
		else if (p_startPos.y < p_endPos.y)
		{
			m_isMovingUp = true;
		}
		else if (p_startPos.y > p_endPos.y)
		{
			m_isMovingDown = true;
		}

		Utils.getRect (m_hand).anchoredPosition = p_startPos;
		m_handImage.sprite = m_handFingerUp;
		m_handCanvasGroup.alpha = 0f;

		m_handSequence = DOTween.Sequence ();
		m_handSequence.Append (m_handCanvasGroup.DOFade(1f, 0.5f));
		m_handSequence.AppendCallback ( delegate {
			m_spawnPointers = true;

			// A position far from the hand, so the distance check passes on the next frame and an
			// arrow appears as the drag begins.
			m_handPointerLastPosition = new Vector2 (1000f, 1000f);

			m_handImage.sprite = m_handFingerDown;
		});
		// GESTURE_SPEED is used as a duration in seconds, so a longer drag moves faster.
		m_handSequence.Append (m_hand.DOAnchorPos (p_endPos, GESTURE_SPEED));
		m_handSequence.Append (m_handCanvasGroup.DOFade(0f, 0.5f));
		// Runs only when the sequence ends, which an infinite loop does only through Kill(true).
		m_handSequence.OnComplete (delegate {
			m_spawnPointers = false;
			m_handPointerLastPosition = Utils.getRect (m_hand).anchoredPosition;

			m_handImage.sprite = m_handFingerUp;
		});

		if (p_loop)
		{
			// -1 makes DOTween repeat the sequence indefinitely.
			m_handSequence.SetLoops (-1);
		}
	}

	void Update()
	{
		if (Vector2.Distance (m_handPointerLastPosition, Utils.getRect (m_hand).anchoredPosition) >= MAX_DISTANCE_BEFORE_SPAWN_POINTER)
		{
			if (m_spawnPointers)
			{
				RectTransform pointer = Instantiate (m_pointerPrefab);
				if (m_isMovingUp)
				{
					// Parented beside the hand with worldPositionStays false, so the
					// anchoredPosition is in the hand's own space.
					pointer.SetParent (this.transform.parent, false);
					// Up and down share the (-32, 8) offset and differ only in rotation, 90 versus
					// 270 degrees.
					pointer.anchoredPosition = Utils.getRect (m_hand).anchoredPosition + new Vector2 (-32f, 8f);
					pointer.eulerAngles = new Vector3 (0f, 0f, 90f);
				}
				else if (m_isMovingDown)
				{
					pointer.SetParent (this.transform.parent, false);
					pointer.anchoredPosition = Utils.getRect (m_hand).anchoredPosition + new Vector2 (-32f, 8f);
					pointer.eulerAngles = new Vector3 (0f, 0f, 270f);
				}
				else if (m_isMovingLeft)
				{
					pointer.SetParent (this.transform.parent, false);
					pointer.anchoredPosition = Utils.getRect (m_hand).anchoredPosition + new Vector2 (32f, MAX_DISTANCE_BEFORE_SPAWN_POINTER);
					pointer.eulerAngles = new Vector3 (0f, 0f, 180f);
				}
				else if (m_isMovingRight)
				{
					pointer.SetParent (this.transform.parent, false);
					pointer.anchoredPosition = Utils.getRect (m_hand).anchoredPosition + new Vector2 (-32f, MAX_DISTANCE_BEFORE_SPAWN_POINTER);
					pointer.eulerAngles = new Vector3 (0f, 0f, 0f);
				}

				// Each arrow removes itself 0.813 seconds after spawning.
				Destroy (pointer.gameObject, 0.813f);
				// Resetting the reference point spaces arrows at least 16 units apart along the
				// path.
				m_handPointerLastPosition = Utils.getRect (m_hand).anchoredPosition;
			}
		}
	}
}
