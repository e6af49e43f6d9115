/*
 * Renders a running player preview holding a chosen flashlight. setFlashlight replaces any
 * previous flashlight instance, parents the new one to the player animator and configures it for
 * the given upgrade level. Update then ticks its preview and shadow each frame. initialize must
 * run first so the animator is found.
 */
using UnityEngine;

public class FlashlightTv : ViewComponent {
  public Transform m_playerPreview;

  private SpriteAnimation m_playerAnimator;
  private FlashlightEntity m_flashlight;

  public SpriteAnimation playerAnimator {
    get {
      return m_playerAnimator;
    }
  }

  override public void initialize () {
    base.initialize ();

    m_playerAnimator = m_playerPreview.GetComponentInChildren<SpriteAnimation> ();
  }

  public void setPlayerEnabled (bool p_enabled) {
    const string UI_SORTING_LAYER = "UI";
    const string DEFAULT_SORTING_LAYER = "Default";

    // Switches the player between the UI and Default sorting layers. The flashlight copies both
    // the layer and the player's sorting order, so the two sort together.
    var sortingLayer = p_enabled ? UI_SORTING_LAYER : DEFAULT_SORTING_LAYER;
    m_playerAnimator.spriteRenderer.sortingLayerName = sortingLayer;

    if (m_flashlight) {
      m_flashlight.setSortingLayer (sortingLayer);
      m_flashlight.setSortingOrder (m_playerAnimator.spriteRenderer.sortingOrder);
    }
  }

  public void setFlashlight (GameDataEditor.GDEFlashlightData p_flashlightData, int p_upgradeLevel) {
    if (m_flashlight != null) {
      m_flashlight.destroy ();
    }

    m_playerAnimator.Play ("run");

    GameObject flashlightInstance = Instantiate (p_flashlightData.prefab);
    flashlightInstance.transform.SetParent (m_playerAnimator.transform);
    flashlightInstance.transform.localPosition = Vector2.zero;
    flashlightInstance.transform.localScale = Vector3.one;

    // Initialize Flashlight
    m_flashlight = flashlightInstance.GetComponent<FlashlightEntity> ();
    m_flashlight.initialize ();
    m_flashlight.setFlashlightTv (this);
    m_flashlight.applyFlashlightForPreview (p_flashlightData, p_upgradeLevel, m_playerAnimator);

    setPlayerEnabled (true);
  }

  void Update () {
    if (m_flashlight) {
      m_flashlight.updateFlashlightTv (Time.deltaTime);
      m_flashlight.updateShadow (Time.deltaTime);
    }
  }
}
