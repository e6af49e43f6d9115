/*
 * Colors a flashlight tab by state (selected, purchased or locked) and grows or shrinks it on
 * selection. setFlashlightId loads the definition and player state, and hides the tab when the
 * state is missing. refreshView then picks the color, and OnSelected and OnDeselect tween the size
 * and recolor.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class FlashlightTab : MonoBehaviour {
  public Image m_tabItem;
  [Space]
  public Color purchasedColor;
  public Color lockedColor;
  public Color selectedColor;

  private Tweener m_growTweener;
  private Tweener m_shrinkTweener;

  private bool m_canBePurchased;
  private bool m_selected;
  private float m_blinkTimer;
  private float m_blinkDelay = 0.5f;

  private GameDataEditor.GDEFlashlightData m_flashlightData;
  private FlashlightState m_flashlightState;

  public void setFlashlightId (string p_flashlightId) {
    var appController = Singleton<ApplicationController>.Instance;
    var dataController = appController.getController<DataController> ();
    var playerData = dataController.playerData;

    m_flashlightData = new GameDataEditor.GDEFlashlightData (p_flashlightId);

    if (m_flashlightData == null) {
      gameObject.SetActive (false);
      return;
    }

    m_flashlightState = playerData.getFlashlightState (p_flashlightId);

    if (m_flashlightState == null) {
      gameObject.SetActive (false);
      return;
    }

    m_blinkTimer = 0f;
    m_selected = false;

    refreshView ();
  }

  public void refreshView () {
    if (m_flashlightState == null) {
      return;
    }

    if (m_selected) {
      m_tabItem.color = selectedColor;
    }
    else if (m_flashlightState.purchased) {
      m_tabItem.color = purchasedColor;
    }
    else {
      m_tabItem.color = lockedColor;
    }
  }

  private void Update () {
    if (m_canBePurchased && !m_selected) {
      // Blinks between the two colors on a 60-frame cycle: frames with a remainder of 31 to 59
      // show the purchased color, and 0 to 30 the locked one.
      if (Time.frameCount % 60 > 30) {
        m_tabItem.color = purchasedColor;
      }
      else {
        m_tabItem.color = lockedColor;
      }
    }
  }

  public void OnSelected () {
    // Kill(true) snaps the opposite tween to its end before the new size tween starts, so the two
    // never drive sizeDelta at once.
    if (m_shrinkTweener != null && m_shrinkTweener.IsActive ())
      m_shrinkTweener.Kill (true);

    m_selected = true;
    // The size is 2x4 when selected and 2x2 when not, tweened over a quarter second.
    m_growTweener = m_tabItem.rectTransform.DOSizeDelta (new Vector2 (2f, 4f), 0.25f)
      .SetEase (Ease.OutBack);

    refreshView ();
  }

  public void OnDeselect () {
    if (m_growTweener != null && m_growTweener.IsActive ())
      m_growTweener.Kill (true);

    m_selected = false;
    m_shrinkTweener = m_tabItem.rectTransform.DOSizeDelta (new Vector2 (2f, 2f), 0.25f)
      .SetEase (Ease.OutBack);

    refreshView ();
  }
}
