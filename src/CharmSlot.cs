/*
 * Represents one charm slot in a grid. It holds a CharmView for the charm's display and tracks
 * active, locked and draggable flags. When its select toggle changes, it shows or hides a bracket,
 * bobs the icon and plays a preview sound. Selection and empty-slot presses are reported outward
 * through the selectCharmAction and emptySlotPressed delegates, which start as empty lambdas so
 * they can be invoked without listeners.
 */
using DG.Tweening;
using GameDataEditor;
using System;
using UnityEngine;
using UnityEngine.UI;

public class CharmSlot : ViewComponent
{
	public CharmView m_charmView;

	public GameObject m_charmIcon;
	public GameObject m_charmCostContainer; 
	public RectTransform m_selectBracket;
	public Toggle m_selectToggle;
	public GameObject m_lockedIcon;

	public Button m_emptySlotButton;
	public GameObject m_blockedView;

	public System.Action emptySlotPressed = () => { };
	public Action<CharmSlot, bool> selectCharmAction = (a, b) => { };

	protected bool m_active;
	private bool draggable;
	protected bool m_locked;

	protected RectTransform m_charmIconRect;

	protected GDECharmData m_charmData;
	protected CharmState m_charmState;

	// Tween
	protected Tweener m_selectBracketTween;
	protected Tweener m_iconBobble;
	protected Tweener m_lockedJiggle;
	private float m_selectBracketOriginY;
	/// <summary>
	/// Icon anchored position captured in initialize; starting and stopping the bobble both reset
	/// the icon to it, so the icon doesn't drift from its layout spot.
	/// </summary>
	protected Vector2 m_iconOriginPos;
	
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

	public RectTransform charmIconRect
	{
		get { return m_charmIconRect; }
	}

	public Vector2 iconOriginPosition
	{
		get { return m_iconOriginPos; }
	}

	public Toggle selectToggle
	{
		get { return m_selectToggle; }
	}

	public bool active
	{
		get { return m_active; }
	}

	public bool locked
	{
		get { return m_locked; }
	}

	public bool Draggable
	{
		get => draggable;
		set => draggable = value;
	}

	// -------------------------------------------
	// Virtuals
	// -------------------------------------------

	public override void initialize()
	{
		base.initialize();

		m_active = true;
		m_locked = false;
		m_charmView.initialize();
		// Positions are recorded from the layout as it stands at initialize, so later layout
		// changes aren't reflected. The empty-slot button and blocked view are optional and are
		// skipped when unassigned.
		m_selectBracketOriginY = m_selectBracket.anchoredPosition.y;
		m_selectBracket.gameObject.SetActive(false);
		m_selectToggle.onValueChanged.AddListener(OnSelectCharm);

		m_charmIconRect = m_charmIcon.GetComponent<RectTransform>();
		m_iconOriginPos = m_charmIconRect.anchoredPosition;

        if (m_emptySlotButton)
        {
			m_emptySlotButton.onClick.AddListener(OnEmptySlotPressed);
        }

		if (m_blockedView)
        {
			m_blockedView.SetActive(false);
        }
	}

	// -------------------------------------------
	// Public
	// -------------------------------------------

	/// <summary>
	/// Will enable or disable this slot
	/// </summary>
	public void setActive(bool p_active)
	{
		// Hides or shows the icon, toggle, cost and both CP displays, but not the slot's own
		// GameObject, so the slot keeps its place in the layout.
		m_active = p_active;
		m_charmIcon.SetActive(m_active);
		m_selectToggle.gameObject.SetActive(m_active);
		m_charmCostContainer.SetActive(m_active);
		m_charmView.m_cpValueDisplay.SetActive(m_active);
		m_charmView.m_rareCpValueDisplay.SetActive(m_active);
	}

	public void setBlocked(bool p_blocked)
    {
		m_blockedView.SetActive(p_blocked);
	}

	/// <summary>
	/// Will set the slot to locked or unlocked
	/// </summary>
	public void setLocked(bool p_locked)
    {
		m_locked = p_locked;
		m_lockedIcon.SetActive(m_locked);
	}

	/// <summary>
	/// Called to refresh the data on this slot
	/// </summary>
	public void setCharm(GDECharmData p_charmData)
	{
		m_charmData = p_charmData;
		m_charmView.setCharm(m_charmData);
		// The slot looks up the state from player data itself, separately from the lookup inside
		// CharmView.setCharm.
		m_charmState = m_dataController.playerData.charmData.getCharmState(m_charmData.Key);
	}

	public void OnEmptySlotPressed()
    {
		emptySlotPressed();
    }

	/// <summary>
	/// Start locked jiggle tween
	/// </summary>
	public void startLockedJiggle()
    {
        // Any running jiggle is killed with completion first, so a new punch starts from the old
        // one's end state instead of stacking. The punch moves 2 units right over 1 s with 10
        // vibrations.
        if (m_lockedJiggle != null && m_lockedJiggle.IsActive())
        {
            m_lockedJiggle.Kill(true);
        }

        m_lockedJiggle = m_charmIcon.transform.DOPunchPosition(Vector2.right * 2.0f, 1f, 10, 1f, false);
    }

    public void startIconBobble()
    {
        // Resets to the origin first so the yoyo between the origin and 3 units up is anchored at
        // the layout position; the -1 loop count keeps it going until stopIconBobble kills it.
        m_charmIconRect.anchoredPosition = m_iconOriginPos;
        m_iconBobble = m_charmIconRect.DOAnchorPos(m_charmIconRect.anchoredPosition + (Vector2.up * 3f), 0.5f, false).SetLoops(-1, LoopType.Yoyo);
    }

    public void stopIconBobble()
    {
        if (m_iconBobble != null && m_iconBobble.IsActive())
        {
            m_charmIconRect.anchoredPosition = m_iconOriginPos;
            m_iconBobble.Kill(true);
        }
    }

	public void forceStopAll()
	{
		if (m_selectBracketTween != null && m_selectBracketTween.IsActive())
		{
			m_selectBracketTween.Kill(true);
		}

		stopIconBobble();

		m_selectBracket.gameObject.SetActive(false);
	}

	private void OnSelectCharm(bool p_value)
	{        
        // Any bracket tween and the bobble are stopped before the bracket is shown or hidden. The
        // bobble restarts only on selection, and listeners are told last, with this slot and the
        // new value.
        if (m_selectBracketTween != null && m_selectBracketTween.IsActive())
        {
            m_selectBracketTween.Kill(true);
        }

        stopIconBobble();

		m_selectBracket.gameObject.SetActive(p_value);

		if (p_value)
		{
			startIconBobble();
			AudioController.Play("UI-SelectCharm-Preview");
		}
		
		selectCharmAction(this, p_value);
	}
}
