/*
 * Drives a pop-up with two exclusive panels that show a flashlight upgrade's description or its
 * upgrade description, looked up by id and level. Each show method enables input, moves the single
 * exit button onto its panel, and either swaps panels in place or slides the panel up from below.
 * hide slides visible panels down and disables input. Pressing exit raises Exit, then hides.
 * initialize must run first so the button handler is registered.
 */
using DG.Tweening;
using GameDataEditor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FlashlightInfoWindow : ViewComponent {
  public const float ANIMATION_DELAY = 1f;
  public const float ANIMATION_SHORT_DELAY = 0.5f;

  /// <summary>
  /// Starts with an empty handler, so raising it needs no null check.
  /// </summary>
  public event System.Action Exit = () => { };

  public CanvasGroup m_mainCanvas;
  public RectTransform m_infoWindow;
  public TextMeshProUGUI m_infoLabel;
  public RectTransform m_upgradeWindow;
  public TextMeshProUGUI m_upgradeLabel;
  public Button m_exitButton;

  /// <summary>
  /// These hold the running slide tween for each panel, so a new show or hide can kill the previous
  /// one instead of letting two tweens fight over the same position.
  /// </summary>
  private DG.Tweening.Tweener m_infoTween;
  private DG.Tweening.Tweener m_upgradeTween;

  override public void initialize () {
    base.initialize ();

    m_mainCanvas.blocksRaycasts = false;
    m_mainCanvas.interactable = false;

    m_infoWindow.setActive (false);
    m_upgradeWindow.setActive (false);

    m_exitButton.onClick.AddListener (OnExit);
    m_exitButton.transform.SetParent (m_infoWindow.transform, false);
    m_exitButton.getRect ().anchoredPosition = Vector2.zero;
  }

  private void OnExit () {
    Exit ();
    hide ();
  }

  public void hide () {
    m_mainCanvas.interactable = false;
    m_mainCanvas.blocksRaycasts = false;

    if (m_infoWindow.isActive ()) {
      if (m_infoTween != null && m_infoTween.IsActive ()) {
        // Kill(false) stops the tween without jumping to its end, so the OnComplete that
        // deactivates the panel does not fire for a tween that was cut off.
        m_infoTween.Kill (false);
      }

      m_infoTween = m_infoWindow
        .DOAnchorPosY (-m_infoWindow.sizeDelta.y, 0.5f)
        .SetEase (Ease.InBack)
        .OnComplete (() => {
          m_infoWindow.setActive (false);
        });
    }

    if (m_upgradeWindow.isActive ()) {
      if (m_upgradeTween != null && m_upgradeTween.IsActive ()) {
        m_upgradeTween.Kill (false);
      }

      m_upgradeTween = m_upgradeWindow
        .DOAnchorPosY (-m_upgradeWindow.sizeDelta.y, 0.5f)
        .SetEase (Ease.InBack)
        .OnComplete (() => {
          m_upgradeWindow.setActive (false);
        });
    }
  }

  public void setInfo (string p_flashlightId, int p_level) {
    m_mainCanvas.interactable = true;
    m_mainCanvas.blocksRaycasts = true;

    var gdeFlashlightData = FlashlightUtils.getFlashlightUpgrade (p_flashlightId, p_level);

    if (m_infoTween != null && m_infoTween.IsActive ()) {
      m_infoTween.Kill (false);
    }

    m_infoLabel.text = gdeFlashlightData.description;
    m_exitButton.transform.SetParent (m_infoWindow.transform, false);
    m_exitButton.getRect ().anchoredPosition = Vector2.zero;

    // When switching from the other panel, the swap happens instantly at the resting position and
    // the slide is not replayed.
    if (m_upgradeWindow.isActive ()) {
      m_upgradeWindow.setActive (false);
      m_infoWindow.setActive (true);
      m_infoWindow.anchoredPosition = Vector2.zero;
    }
    else {
      m_infoWindow.setActive (true);
      // Parks the panel one panel height below its rest position, so the OutBack tween can rise to
      // zero over ANIMATION_DELAY seconds.
      m_infoWindow.anchoredPosition = new Vector2 (0f, -m_infoWindow.sizeDelta.y);

      m_infoTween = m_infoWindow
        .DOAnchorPosY (0f, ANIMATION_DELAY)
        .SetEase (Ease.OutBack);
    }
  }

  public void setUpgradeInfo (string p_flashlightId, int p_level) {
    m_mainCanvas.interactable = true;
    m_mainCanvas.blocksRaycasts = true;
    
    var gdeFlashlightData = FlashlightUtils.getFlashlightUpgrade (p_flashlightId, p_level);

    if (m_upgradeTween != null && m_upgradeTween.IsActive ()) {
      m_upgradeTween.Kill (false);
    }

    m_upgradeLabel.text = gdeFlashlightData.upgradeDescription;
    m_exitButton.transform.SetParent (m_upgradeWindow.transform, false);
    m_exitButton.getRect ().anchoredPosition = Vector2.zero;
    
    if (m_infoWindow.isActive ()) {
      m_infoWindow.setActive (false);
      m_upgradeWindow.setActive (true);
      m_upgradeWindow.anchoredPosition = Vector2.zero;
    }
    else {
      m_upgradeWindow.setActive (true);
      m_upgradeWindow.anchoredPosition = new Vector2 (0f, -m_infoWindow.sizeDelta.y);

      m_upgradeTween = m_upgradeWindow
        .DOAnchorPosY (0f, ANIMATION_DELAY)
        .SetEase (Ease.OutBack);
    }
  }
}
