/*
 * Base class for an equipped flashlight. It holds the data record, the player's saved state for
 * that item and the upgrade level. It also offers empty virtual hooks for room, game and
 * player-life events, plus sorting and damage toggles that subclasses override. Activation goes
 * through applyFlashlight, or through applyFlashlightForPreview when the item is shown with a
 * preview animator.
 */
using UnityEngine;

public class FlashlightEntity : Entity
{

    public GameDataEditor.GDEFlashlightData flashlightData
    {
        get {
            return m_flashlightData;
        }
    }
    protected GameDataEditor.GDEFlashlightData m_flashlightData;

    public FlashlightState flashlightState
    {
        get
        {
            return m_flashlightState;
        }
    }
    protected FlashlightState m_flashlightState;

    public int upgradeLevel
    {
        get { return m_upgradeLevel; }
    }
    protected int m_upgradeLevel;

    protected FlashlightTv m_flashlightTv;

    /// <summary>
    /// These animation names can be overridden and default to the plain clip names.
    /// </summary>
    public virtual string idleAnimation { get { return "idle"; } }
    public virtual string runAnimation { get { return "run"; } }
    public virtual string fallAnimation { get { return "jump-fall"; } }
    public virtual string risingAnimation { get { return "jump-rising"; } }
    public virtual string landAnimation { get { return "jump-land"; } }

    protected SpriteAnimation m_playerPreviewAnimator;

    public override void     initialize()
    {
        base.initialize();
        // Mask interaction is cleared so sprite masks do not clip the flashlight.
        maskInteraction = SpriteMaskInteraction.None;
    }

    public virtual void      applyFlashlight(GameDataEditor.GDEFlashlightData p_flashlightData)
    {
        PlayerData playerData = m_dataController.playerData;
        m_flashlightData = p_flashlightData;
        // The upgrade level comes from the player's saved state for this key and then flows into
        // the two-argument overload, which subclasses override, so this entry point also runs
        // their level setup.
        m_flashlightState = playerData.getFlashlightState(p_flashlightData.Key);
        applyFlashlight(p_flashlightData, m_flashlightState.level);
    }

    public virtual void      applyFlashlight(GameDataEditor.GDEFlashlightData p_flashlightData, int p_upgradeLevel)
    {
        // Callers that use this overload directly skip the saved-state lookup, so m_flashlightData
        // and m_flashlightState keep whatever they held before.
        m_upgradeLevel = p_upgradeLevel;
        setActive(true);
    }

    public virtual void      applyFlashlightForPreview(GameDataEditor.GDEFlashlightData p_flashlightData, int p_upgradeLevel, SpriteAnimation p_playerAnimator)
    {
        PlayerData playerData = m_dataController.playerData;
        m_flashlightData = p_flashlightData;
        m_flashlightState = playerData.getFlashlightState(p_flashlightData.Key);
        m_upgradeLevel = p_upgradeLevel;
        // Preview sets everything the normal path sets plus the preview animator. It does not go
        // through applyFlashlight, so subclass level setup in that method is not run.
        m_playerPreviewAnimator = p_playerAnimator;
        setActive(true);
    }

    public virtual void     setFlashlightTv(FlashlightTv p_flashlightTv)
    {
        m_flashlightTv = p_flashlightTv;
    }

    public virtual void     updateFlashlightTv(float p_deltaTime)
    {
    }

    public virtual void     setActive(bool p_active)
    {
        m_renderer.enabled = p_active;
    }

    public virtual void      setSortingOrder(int p_order)
    {
        sortingOrder = p_order;
    }

    public virtual void      setSortingLayer(string p_name)
    {
        sortingLayer = p_name;
    }

    public virtual void      setDamager(bool p_active)
    {
    }

    public virtual void      OnPlayerDeath()
    {
    }

    public virtual void      OnPlayerRevive()
    {
    }

    public virtual void      OnGameStart()
    {
    }

    public virtual void     OnEnterRoom()
    {
    }

    public virtual void     OnExitRoom()
    {
    }
}
