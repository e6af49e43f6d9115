/*
 * Runs the charm shop panel beside the equipped-charm container. Toggling the equipped container
 * calls OnEquipToggle, which rebuilds the charm pages and slides both panels between open and
 * closed positions while fading the background. refreshCharmPages makes one CharmSlot per active
 * charm not already on the flashlight, in pages of four split by spacer objects, and links each
 * slot's draggable charm to the equipped drop targets. animateToCurrentPage scrolls to the page
 * saved in player data and reselects the saved slot; the page buttons and slot selection keep that
 * saved page and index current.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Linq;

public class CharmMenu : ViewComponent
{
	/// <summary>
	/// Page size used to split charms into pages, to place spacers, and to turn a flat slot index
	/// into the per-page index saved in player data.
	/// </summary>
	public const int SLOTS_PER_PAGE = 4;

	public FlashlightScreen m_flashlightScreen;
	public CharmSlot m_charmSlotPrefab;
	public RectTransform m_charmSpacingPrefab;
	public RectTransform m_charmMenuContainerRect;
	public CharmMenuContainer m_charmMenuContainer;
	public ToggleGroup m_charmToggleGroup;
	public CanvasGroup m_background;
	public CanvasGroup m_hintLabel;
	public EquipCharmSlotContainer m_equippedCharmContainer;
	public RectTransform m_charmSlider;
	public RectTransform m_charmSliderNob;
	public TextMeshProUGUI m_priceLabel;
    public RectTransform m_charmSlotHolder;

    public Button m_nextButton;
    public Button m_previousButton;
    [Header("Buttons")]
    public Button m_purchaseButton;
    public Button m_upgradeActiveButton;
    public Button m_upgradeConfirmButton;

    [Header("Charm Drag System")]
    public RectTransform m_charmDragArea;

    [Header("Tutorial")]
    public Vector2 m_tutorialFingerOffset;
    public RectTransform m_tutorialFinger;

    /// <summary>
    /// Raised by refreshCharmPages when a rebuild happens while the tutorial is on; the empty
    /// delegate lets it be invoked without a null check.
    /// </summary>
    public event System.Action finishedTutorial = delegate() { };

    private bool m_tutorialOn;
	private float m_pageWidth;
	private int m_pages;
	private CharmSlot m_currentSelectedSlot;
	private Vector2 m_equipContainerOpenPosition;
	private Vector2 m_equipContainerClosePosition;
	private Vector2 m_charmMenuContainerOpenPosition;
	private Vector2 m_charmMenuContainerClosePosition;
	private Sequence m_equipOpenSequence;
	private Sequence m_equipCloseSequence;
	private GridLayoutGroup m_layout;
	/// <summary>
	/// Resting x of the slot holder, captured in initialize; page offsets in animateToCurrentPage
	/// are measured from it.
	/// </summary>
	private float m_charmSlotHolderXOffset;
	/// <summary>
	/// Slots in display order with spacers excluded, so slot i lies on page i / SLOTS_PER_PAGE.
	/// </summary>
	private List<CharmSlot> m_charmSlots;
	private bool m_charmMenuActive;

	private RectTransform m_currentDraggingCharm;

	public bool charmMenuActive
	{
		get { return m_charmMenuActive; }
	}

	public CharmSlot currentSelectedSlot
	{
		get { return m_currentSelectedSlot; }
	}

    public RectTransform currentDraggingCharm
    {
        get { return m_currentDraggingCharm; }
        set { m_currentDraggingCharm = value; }
    }

	public override void initialize()
	{
		base.initialize();

		m_background.alpha = 0;
		m_background.blocksRaycasts = false;
		m_background.interactable = false;
		m_hintLabel.alpha = 0;

        m_charmSlots = new List<CharmSlot>();

        //Open and Close positions
        m_equipContainerClosePosition = new Vector2(-5, 41f);
        // The equipped container opens to the menu container's height and closes at a fixed
        // offset; the menu container closes by sliding down by its own height.
        m_equipContainerOpenPosition = new Vector2(-5, m_charmMenuContainerRect.sizeDelta.y);
        m_equippedCharmContainer.rect.anchoredPosition = m_equipContainerClosePosition;

        m_charmMenuContainerOpenPosition = new Vector2(6, 1);
        m_charmMenuContainerClosePosition = new Vector2(6, -m_charmMenuContainerRect.sizeDelta.y);
        m_charmMenuContainerRect.anchoredPosition = m_charmMenuContainerClosePosition;

        m_charmMenuContainer.initialize();
        m_charmMenuContainerRect.gameObject.SetActive(true);

        // The equipped container's toggle drives opening and closing through OnEquipToggle.
        m_equippedCharmContainer.equipAction += OnEquipToggle;

		m_nextButton.onClick.AddListener(OnNextButton);
		m_previousButton.onClick.AddListener(OnPreviousButton);

        m_charmSlotHolderXOffset = m_charmSlotHolder.anchoredPosition.x;
	}

    public void startTutorial()
    {
        // Placing the finger on the first equipped slot and then reading its anchoredPosition
        // converts that world position into the finger's anchored space, giving the hint's end
        // point plus the offset.
        Vector2 tutorialPos = m_equippedCharmContainer.m_charmSlotHolder.GetChild(0).position;
        m_tutorialFinger.position = tutorialPos;

        tutorialPos = m_tutorialFinger.anchoredPosition + m_tutorialFingerOffset;
        // The finger starts on the first shop slot and loops a 0.5 second move toward the equipped
        // slot, as a drag hint.
        m_tutorialFinger.position = m_charmSlotHolder.GetChild(0).position;
        m_tutorialFinger.anchoredPosition += m_tutorialFingerOffset;

        m_tutorialFinger.GetComponent<CanvasGroup>().alpha = 1.0f;
        m_tutorialFinger.DOAnchorPos(tutorialPos, 0.5f).SetLoops(-1, LoopType.Restart);

        // The equip toggle stays locked while the tutorial runs; refreshCharmPages unlocks it.
        m_equippedCharmContainer.m_equipToggle.interactable = false;
        m_tutorialOn = true;
    }

	public void refreshCharmPages(FlashlightState p_flashlightState)
	{
		// Removes every slot and spacer from the previous build before new ones are added.
		for (int i = m_charmSlotHolder.childCount - 1; i > -1; i--)
		{
			Destroy(m_charmSlotHolder.GetChild(i).gameObject);
		}

        // Any rebuild during the tutorial ends it: the finger is hidden, the equip toggle is
        // unlocked and finishedTutorial is raised.
        if (m_tutorialOn)
        {
            m_tutorialFinger.GetComponent<CanvasGroup>().alpha = 0.0f;
            m_tutorialOn = false;
            m_equippedCharmContainer.m_equipToggle.interactable = true;
            finishedTutorial();
        }
        
		// Each child of the equipped holder must carry a CharmDragContainer; every rebuild
		// reinitializes it and points it at this menu.
		List<CharmDragContainer> dragContainers = new List<CharmDragContainer>();
		for (int i = 0; i < m_equippedCharmContainer.m_charmSlotHolder.childCount; i++)
		{
			Transform child = m_equippedCharmContainer.m_charmSlotHolder.GetChild(i);
			CharmDragContainer charmDragContainer = child.GetComponent<CharmDragContainer>();
			charmDragContainer.initialize();
			charmDragContainer.m_charmMenu = this;
			dragContainers.Add(charmDragContainer);
		}

		PlayerData playerData = m_dataController.playerData;
		// Candidates are the active charms minus those already on the flashlight, ordered
		// purchased (0), unpurchased (1) and hidden (2), with hidden checked first. OrderBy is
		// stable, so ties keep their data order.
		List<GameDataEditor.GDECharmData> charms = GameDataEditor.GDEDataManager.GetAllItems<GameDataEditor.GDECharmData>();
		charms = charms.FindAll(x => x.active);
		charms.RemoveAll(x => p_flashlightState.charms.Contains(x.Key));
		charms = charms.OrderBy(x =>
		{
			if (playerData.charmData.getCharmState(x.Key).hidden)
			{
				return 2;
			}
			if (!playerData.charmData.getCharmState(x.Key).purchased)
			{
				return 1;
			}
			return 0;
		}).ToList();

		//create a page for every 4 charms 
		m_pages = charms.Count / SLOTS_PER_PAGE;
		m_pages += charms.Count % SLOTS_PER_PAGE != 0 ? 1 : 0;

		m_layout = m_charmSlotHolder.GetComponent<GridLayoutGroup>();

		//Expand our container to hold all the slots
		m_pageWidth = m_layout.cellSize.x * SLOTS_PER_PAGE;

		// Each page is four cells plus one cell for its spacer, so 3 pages of 100-wide cells make
		// the holder 3 * 400 + 3 * 100 = 1500 wide.
		float xSize = m_pageWidth * m_pages;
		xSize += m_layout.cellSize.x * m_pages;
		m_charmSlotHolder.sizeDelta = new Vector2(xSize, m_charmSlotHolder.sizeDelta.y);

		//Create all of the slots
		int slotsOnPage = 0;
        m_charmSlots.Clear();

        for (int i = 0; i < charms.Count; i++)
		{
            if (!charms[i].active)
            {
                continue;
            }
			//for parent layout group spacing
            if (slotsOnPage == SLOTS_PER_PAGE)
            {
                RectTransform separator = UnityEngine.Object.Instantiate(m_charmSpacingPrefab);
                separator.SetParent(m_charmSlotHolder, false);
                slotsOnPage = 0;
            }
            
            RectTransform charmSlot = UnityEngine.Object.Instantiate(m_charmSlotPrefab.transform as RectTransform);
			charmSlot.SetParent(m_charmSlotHolder, false);
			CharmSlot charmSlotComponent = charmSlot.GetComponent<CharmSlot>();
			charmSlotComponent.initialize();
			charmSlotComponent.setCharm(charms[i]);
			charmSlotComponent.selectToggle.group = m_charmToggleGroup;
			// The shared toggle group keeps one slot selected, and selection reports back through
			// OnCharmSlotSelected.
			charmSlotComponent.selectCharmAction += OnCharmSlotSelected;
            m_charmSlots.Add(charmSlotComponent);

            DraggableCharm draggableCharm = charmSlot.GetComponent<DraggableCharm>();
            draggableCharm.initialize();
            draggableCharm.m_charmMenu = this;
            // Every draggable charm gets the same drag area and the same list of equipped drop
            // targets.
            draggableCharm.setDragElements(m_charmDragArea, dragContainers);

            slotsOnPage++;
		}

		animateToCurrentPage();
	}

	/// <summary>
	/// Clamps the saved page, scrolls the holder to that page, reselects the saved slot once the
	/// scroll ends, moves the slider knob and shows only the page buttons that lead somewhere.
	/// </summary>
	private void animateToCurrentPage()
	{
		//Animate
		PlayerData playerData = m_dataController.playerData;
		// The saved page is clamped to the last page from above and at zero from below before use.
		if (playerData.charmMenuData.currentPage > m_pages - 1)
		{
			playerData.charmMenuData.currentPage = m_pages - 1;
		}
		// With zero pages the upper clamp gives -1, and this lifts it back to 0.
		if (playerData.charmMenuData.currentPage < 0)
		{
			playerData.charmMenuData.currentPage = 0;
		}
		int cPage = playerData.charmMenuData.currentPage;
		// Page p sits p times (page width plus one spacer cell) left of the resting x: with
		// 100-wide cells, page 2 is at -2 * 400 - 2 * 100 = -1000.
		float xOffset = -m_pageWidth * cPage - m_layout.cellSize.x * cPage + m_charmSlotHolderXOffset;
		Vector2 endPos = new Vector2(xOffset, m_charmSlotHolder.anchoredPosition.y);
		m_charmSlotHolder.DOAnchorPos(endPos, 0.25f)
			.SetEase(Ease.InQuad)
			.OnComplete(() =>
		{
			//Reselect the slot we had last time in its page
			if (cPage * SLOTS_PER_PAGE < m_charmSlots.Count)
			{
				// The saved index is a position within the page. If the last page is shorter, for
				// example 9 slots with index 2 on page 2, the result is 10, so it falls back to
				// the page's first slot (8) and resets the saved index.
				int slotIndex = (cPage * SLOTS_PER_PAGE) + playerData.charmMenuData.currentCharmIndex;
				if (slotIndex >= m_charmSlots.Count)
				{
					playerData.charmMenuData.currentCharmIndex = 0;
					slotIndex = cPage * SLOTS_PER_PAGE;
				}
				if (slotIndex >= m_charmSlots.Count || slotIndex < 0)
				{
					//if we are out of range here, default
                    slotIndex = 0;
				}
				CharmSlot charmSlot = m_charmSlots[slotIndex];
				if (charmSlot.selectToggle)
				{
					charmSlot.selectToggle.isOn = true;
				}
			}
		});

		//Animate the slider
		float pageBuffer = m_charmSlider.sizeDelta.x - m_charmSliderNob.sizeDelta.x;
		float nobOffset = m_pages > 1 ? pageBuffer * ((float)cPage / ((float)m_pages - 1)) : 0f;
		Vector2 endPosNob = new Vector2(nobOffset, m_charmSliderNob.anchoredPosition.y);
		m_charmSliderNob.DOAnchorPos(endPosNob, 0.25f).SetEase(Ease.InQuad);

		//toggle navigation buttons if they need to be
		if (cPage >= m_pages - 1)
		{
			m_nextButton.gameObject.SetActive(false);
		}
		else
		{
			m_nextButton.gameObject.SetActive(true);
		}

		if (cPage < 1)
		{
			m_previousButton.gameObject.SetActive(false);
		}
		else
		{
			m_previousButton.gameObject.SetActive(true);
		}
    }

	/// <summary>
	/// Opening rebuilds the pages for the given flashlight state before sliding in. The opposite
	/// sequence is killed without completing, so the new tween starts from wherever the panels are.
	/// </summary>
	private void OnEquipToggle(bool p_isOn, GameDataEditor.GDEFlashlightData p_flashlightData, FlashlightState p_flashlightState)
	{
		if (p_isOn)
		{
			m_charmMenuActive = true;
			refreshCharmPages(p_flashlightState);

			//Open the panel
			if (m_equipCloseSequence != null && m_equipCloseSequence.IsActive())
			{
				m_equipCloseSequence.Kill(false);
			}

			m_background.DOFade(1f, 0.5f);
			// Raycast blocking switches at once while the fade takes 0.5 seconds.
			m_background.blocksRaycasts = true;
			m_background.interactable = true;
			m_hintLabel.DOFade(1f, 0.5f);
			m_equipOpenSequence = DOTween.Sequence();
			float duration = 0.5f;
			m_equipOpenSequence.Append(m_charmMenuContainerRect.DOAnchorPos(m_charmMenuContainerOpenPosition, duration));
			m_equipOpenSequence.Join(m_equippedCharmContainer.rect.DOAnchorPos(m_equipContainerOpenPosition, duration));
			AudioController.Play("UI-EquipMenuOpen");
		}
		else
		{
			m_charmMenuActive = false;

			//Close the panel
			if (m_equipOpenSequence != null && m_equipOpenSequence.IsActive())
			{
				m_equipOpenSequence.Kill(false);
			}

			m_background.DOFade(0f, 0.5f);
			m_background.blocksRaycasts = false;
			m_background.interactable = false;
			m_hintLabel.DOFade(0f, 0.5f);

			m_equipCloseSequence = DOTween.Sequence();
			float duration = 0.5f;
			m_equipCloseSequence.Append(m_charmMenuContainerRect.DOAnchorPos(m_charmMenuContainerClosePosition, duration));
			m_equipCloseSequence.Join(m_equippedCharmContainer.rect.DOAnchorPos(m_equipContainerClosePosition, duration));
			AudioController.Play("UI-EquipMenuClose");
		}
	}

	private void OnNextButton()
	{
		PlayerData playerData = m_dataController.playerData;
		// Changing page resets the saved slot index to the first slot of the new page.
		playerData.charmMenuData.currentPage++;
		playerData.charmMenuData.currentCharmIndex = 0;
		animateToCurrentPage();
	}

	private void OnPreviousButton()
	{
		PlayerData playerData = m_dataController.playerData;
		playerData.charmMenuData.currentPage--;
		playerData.charmMenuData.currentCharmIndex = 0;
		animateToCurrentPage();
	}

	public void OnCharmSlotSelected(CharmSlot p_slot, bool p_isOn)
	{
		// Only a slot turning on is handled. A previous selection that isn't in m_charmSlots, such
		// as one set through SetEquippedCharmView, is turned off and stopped here explicitly.
		if (!p_isOn)
		{
			return;
		}
		int index = m_charmSlots.IndexOf(m_currentSelectedSlot);
		if (index < 0 && m_currentSelectedSlot)
		{
			m_currentSelectedSlot.selectToggle.isOn = false;

			//Why is this more complicated than it needs to be? Toggles are stupid, hence the code above and below
			m_currentSelectedSlot.forceStopAll();
		}
		//Can't have the selected toggle to be off
		m_charmToggleGroup.allowSwitchOff = false;

		int slotIndex = m_charmSlots.IndexOf(p_slot);
		PlayerData playerData = m_dataController.playerData;
		if (slotIndex > -1)
		{
			// Stores the position within the page: slot 6 saves 2, and a slot outside the list
			// saves 0.
			playerData.charmMenuData.currentCharmIndex = slotIndex % SLOTS_PER_PAGE;
		}
		else
		{
			playerData.charmMenuData.currentCharmIndex = 0;
		}

		m_currentSelectedSlot = p_slot;
        m_priceLabel.text = p_slot.charmData.price.ToString();
        m_charmMenuContainer.setCharm(p_slot.charmData);
    }

    /// <summary>
    /// Shows a slot's details without selecting it. Switch-off is allowed again so no shop toggle
    /// needs to stay on, and the previous selection is stopped. The price label and the saved index
    /// are left unchanged.
    /// </summary>
    public void SetEquippedCharmView(CharmSlot p_slot)
    {
        if (m_currentSelectedSlot == p_slot)
        {
            return;
        }

        m_charmToggleGroup.allowSwitchOff = true;
        
        if (m_currentSelectedSlot)
		{
			m_currentSelectedSlot.forceStopAll();
		}

        m_currentSelectedSlot = p_slot;
        m_charmMenuContainer.setCharm(p_slot.charmData);
    }
}
