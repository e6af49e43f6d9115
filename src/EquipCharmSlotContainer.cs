/*
 * Shows the charms equipped on one flashlight as a row of child slots, sums their cp against the
 * player's cp, and opens or closes equipping through a toggle. initialize must run first: it wires
 * every child CharmSlot and its DraggableCharm to the shared CharmMenu and drag container.
 * setFlashlight then reads the flashlight's state from player data and redraws the slots, the cp
 * label and the overload flash. Selecting a slot either feeds the charm menu or shows the
 * quick-view popup, depending on whether the menu is active. Update debounces the equip toggle,
 * which forwards its value with the current flashlight data and state through equipAction.
 */
using System.Collections.Generic;
using DG.Tweening;
using GameDataEditor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EquipCharmSlotContainer : ViewComponent
{
    public CharmMenu m_charmMenu;

    public CharmQuickViewPopup m_charmQuickViewPopup;
    public RectTransform m_charmSlotHolder;
    public Toggle m_equipToggle;
    public TextMeshProUGUI m_cpCount;
    public Image m_outline;

    public RectTransform m_dragArea;
    public CharmDragContainer m_dragContainer;

    /// <summary>
    /// Set only by OnEquipButton from the toggle's value and exposed through charmMenuOpen.
    /// </summary>
    private bool m_charmMenuOpen = false;
    /// <summary>
    /// True only while the summed cp of equipped charms is above the player's cp; setFlashlight
    /// recomputes it each time.
    /// </summary>
    private bool m_charmsOverloaded;

    private State m_state = State.SIMPLE_VIEW;
    public enum State
    {
        SIMPLE_VIEW,
        EQUIP_VIEW
    }

    private GDEFlashlightData m_flashlightData;
    private FlashlightState m_flashlightState;
    private Tweener m_cpCountFlashTween;
    private Tweener m_outlineFlashTween;

    private Vector2 m_origin;

    public bool charmsOverloaded
    {
        get { return m_charmsOverloaded; }
    }


    public bool charmMenuOpen
    {
        get { return m_charmMenuOpen; }
    }

    public FlashlightState flashlightState
    {
        get { return m_flashlightState; }
    }

    public override void initialize()
    {
        base.initialize();

        // Looked up in the scene, so any inspector value is replaced; the drag container and every
        // draggable slot receive this same instance.
        m_charmMenu = GameObject.FindObjectOfType<CharmMenu>();

        m_state = State.SIMPLE_VIEW;

        m_charmQuickViewPopup.initialize();
        m_charmQuickViewPopup.gameObject.SetActive(false);

        m_dragContainer.m_charmMenu = m_charmMenu;
        m_dragContainer.initialize();

        // Each child of m_charmSlotHolder is expected to carry both a CharmSlot and a
        // DraggableCharm.
        for (int i = 0; i < m_charmSlotHolder.childCount; i++)
        {
            Transform childTransform = m_charmSlotHolder.GetChild(i);
            CharmSlot charmSlot = childTransform.GetComponent<CharmSlot>();
            charmSlot.initialize();
            // Subscribed once here; setFlashlight does not touch this event, unlike
            // emptySlotPressed.
            charmSlot.selectCharmAction += OnSelectCharm;

            DraggableCharm draggableCharm = charmSlot.GetComponent<DraggableCharm>();
            draggableCharm.initialize();
            draggableCharm.m_charmMenu = m_charmMenu;
            draggableCharm.setDragElements(m_dragArea, new List<CharmDragContainer>() {m_dragContainer});
        }

        m_equipToggle.onValueChanged.AddListener(OnEquipButton);

        // The resting position is captured so doPunchPosition can snap back to it after shaking.
        m_origin = rect.anchoredPosition;
        
        m_valueCanBeChanged = true;
    }

    /// <summary>
    /// Debounce for the equip toggle: OnEquipButton clears this flag and Update sets it again once
    /// 0.06 s have passed, so toggle changes inside that window are ignored by OnEquipButton.
    /// </summary>
    private bool m_valueCanBeChanged;
    private float m_valueChangeTimer = 0f;
    public const float ON_VALUE_CHANGE_DELAY_TO_CALL_AGAIN = 0.06f;

    /// <summary>
    /// Time only accumulates while locked; at 60 fps (about 0.0167 s a frame) the flag comes back
    /// on the fourth frame, when the total reaches about 0.067 s.
    /// </summary>
    private void Update()
    {
        if (!m_valueCanBeChanged)
        {
            m_valueChangeTimer += Time.deltaTime;
            if (m_valueChangeTimer >= ON_VALUE_CHANGE_DELAY_TO_CALL_AGAIN)
            {
                m_valueCanBeChanged = true;
                m_valueChangeTimer = 0f;
            }   
        }
    }
    
    /// <summary>
    /// Redraws with the flashlight from the last setFlashlight call, so setFlashlight must have run
    /// at least once.
    /// </summary>
    public void refresh()
    {
        setFlashlight(m_flashlightData);
    }

    public void setFlashlight(GDEFlashlightData p_flashlightData)
    {
        PlayerData playerData = m_dataController.playerData;
        m_flashlightData = p_flashlightData;
        m_flashlightState = playerData.getFlashlightState(m_flashlightData.Key);

        // The upgrade at the current level decides which slots are unlocked, and the ceiling
        // upgrade below decides which are blocked.
        GDEFlashlightUpgradesData flashlightUpgrade = FlashlightUtils.getFlashlightUpgrade(m_flashlightData.Key, m_flashlightState.level);

        GDEFlashlightUpgradesData maxFlashlightUpgrade = null;
        // The ceiling level is 1 for Flashlight_OllysFlashlight and 4 otherwise. With 2 slots at
        // the current level, 4 at the ceiling and five children, slots 0–1 are open, 2–3 are
        // locked, and slot 4 is both locked and blocked.
        if (m_flashlightData.Key == GDEItemKeys.Flashlight_OllysFlashlight)
        {
            maxFlashlightUpgrade = FlashlightUtils.getFlashlightUpgrade(m_flashlightData.Key, 1);
        }
        else
        {
            maxFlashlightUpgrade = FlashlightUtils.getFlashlightUpgrade(m_flashlightData.Key, 4);
        }

        // Sums the cp of equipped charms rather than counting them; empty keys and slots beyond
        // the end of the charms list add nothing.
        int equippedCharmCount = 0;
        int cp = playerData.charmData.cp;
        m_charmsOverloaded = false;
        for (int i = 0; i < m_charmSlotHolder.childCount; i++)
        {
            Transform transform = m_charmSlotHolder.GetChild(i);
            CharmSlot charmSlot = transform.GetComponent<CharmSlot>();

            if (m_flashlightState.charms.Count > i)
            {
                if (!string.IsNullOrEmpty(m_flashlightState.charms[i]))
                {
                    GDECharmData charmData = new GDECharmData(m_flashlightState.charms[i]);
                    
                    charmSlot.setActive(true);
                    charmSlot.setCharm(charmData);
                    equippedCharmCount += charmData.cp;
                }
                else
                {
                    charmSlot.setActive(false);
                }
            }
            else
            {
                charmSlot.setActive(false);
            }
            
            
            
            // Removing before adding keeps exactly one subscription however many times
            // setFlashlight runs.
            charmSlot.emptySlotPressed -= OnEmptySlotPressed;
            charmSlot.emptySlotPressed += OnEmptySlotPressed;
            charmSlot.setLocked(i >= flashlightUpgrade.charmSlots);
            charmSlot.setBlocked(i >= maxFlashlightUpgrade.charmSlots);
            

            // Clears any selection left over from earlier, so a refreshed row starts with no slot
            // selected.
            if (charmSlot.selectToggle.isOn)
            {
                charmSlot.selectToggle.isOn = false;
            }
        }
        
        
        

        // Kill(true) completes a running flash before stopping it, so the branches below start
        // from colors they set themselves.
        if (m_cpCountFlashTween != null && m_cpCountFlashTween.IsActive())
        {
            m_cpCountFlashTween.Kill(true);
        }

        if (m_outlineFlashTween != null && m_outlineFlashTween.IsActive())
        {
            m_outlineFlashTween.Kill(true);
        }

        // Charms costing 3 and 4 with 6 cp show "7/6" and trigger the overload flash; a sum equal
        // to cp is not overloaded.
        m_cpCount.text = string.Format("{0}/{1}", equippedCharmCount, cp);

        if (equippedCharmCount > cp)
        {
            m_charmsOverloaded = true;
            m_cpCount.color = ColorUtils.ToColor("#ffee6b");
            // Alternates between the two colors every 0.1 s in an endless yoyo, until the next
            // setFlashlight kills it.
            m_cpCountFlashTween = m_cpCount.DOColor(ColorUtils.ToColor("#e14141"), 0.1f).SetEase(Ease.Flash).SetLoops(-1, LoopType.Yoyo);

            m_outline.gameObject.SetActive(true);
            m_outline.color = ColorUtils.ToColor("#ffee6b");
            m_outlineFlashTween = m_outline.DOColor(ColorUtils.ToColor("#e14141"), 0.1f).SetEase(Ease.Flash).SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            m_cpCount.color = Color.white;
            m_charmsOverloaded = false;
            m_outline.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shakes horizontally by 6 units for 1 s, replacing any shake already running, and restores
    /// m_origin when it completes.
    /// </summary>
    public void doPunchPosition()
    {
        TweenUtility.kill(m_punch, true);
        m_punch = rect.DOShakeAnchorPos(1f, Vector2.right * 6f, 10, 0f, false, false).OnComplete(() =>
        {
            rect.anchoredPosition = m_origin;
        });
    }

    private Tweener m_punch;
    
    
    /// <summary>
    /// When the charm menu is not active, pressing an empty slot turns the equip toggle on, which
    /// goes through OnEquipButton and its debounce.
    /// </summary>
    private void OnEmptySlotPressed()
    {
        if (!m_charmMenu.charmMenuActive)
        {
            m_equipToggle.isOn = true;
        }
        AudioController.Play("UI-ClickDrop");
    }
    
    /// <summary>
    /// With the menu active, deselection does nothing; otherwise the popup's visibility follows the
    /// slot's selection.
    /// </summary>
    private void OnSelectCharm(CharmSlot p_charmSlot, bool p_isOn)
    {
        if (m_charmMenu.charmMenuActive)
        {
            if (p_isOn)
            {
                m_charmMenu.SetEquippedCharmView(p_charmSlot);
            }
        }
        else
        {
            if (p_isOn)
            {
                m_charmQuickViewPopup.setCharm(p_charmSlot.charmData);
                m_charmQuickViewPopup.setPointerPosition(p_charmSlot.transform.position.x);
            }
            
            m_charmQuickViewPopup.gameObject.SetActive(p_isOn);
        }
    }
    
    /// <summary>
    /// Changes arriving inside the debounce window return here without updating m_charmMenuOpen or
    /// calling equipAction.
    /// </summary>
    private void OnEquipButton(bool p_isOn)
    {
        if (!m_valueCanBeChanged)
        {
            return;
        }

        m_valueCanBeChanged = false;
        m_valueChangeTimer = 0f;
        
        m_charmMenuOpen = p_isOn;

        m_charmMenu.m_flashlightScreen.refresh();

        // Every slot selection is cleared before equipAction fires, so listeners see a row with
        // nothing selected.
        for (int i = 0; i < m_charmSlotHolder.childCount; i++)
        {
            Transform transform = m_charmSlotHolder.GetChild(i);
            CharmSlot charmSlot = transform.GetComponent<CharmSlot>();

            if (charmSlot.selectToggle.isOn)
            {
                charmSlot.selectToggle.isOn = false;
            }
        }
        
        equipAction(p_isOn, m_flashlightData, m_flashlightState);
    }

    private void OnCloseButton()
    {
    }
    
    /// <summary>
    /// Starts as an empty delegate, so it is never null when OnEquipButton invokes it.
    /// </summary>
    public System.Action<bool, GDEFlashlightData, FlashlightState> equipAction = delegate { };
}
