/*
 * Shows a flashlight's title sprite and a row of upgrade stars from the player's saved state. It
 * pops the newest star when the same flashlight is shown again at a higher level. The last shown
 * id and level persist across setFlashlight calls for that check.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class FlashlightSign : ViewComponent {
  public Image m_flashlightTitleImage;
  public RectTransform m_titleContainer;
  public RectTransform m_upgradeContainer;
  public RectTransform m_upgradeStarPrefab;

  private GameDataEditor.GDEFlashlightData m_flashlightData;

  private string m_currentFlashlightName;
  private int m_currentUpgradeLevel;

  override public void initialize () {
    base.initialize ();

    // These values mark that no flashlight has been shown yet.
    m_currentUpgradeLevel = -1;
    m_currentFlashlightName = string.Empty;
  }

  public void setFlashlight (GameDataEditor.GDEFlashlightData p_flashlightData) {
    m_flashlightData = p_flashlightData;

    m_flashlightTitleImage.sprite = (string.Format ("{0}-title", m_flashlightData.spritePath)).ToSprite ();

    var playerData = m_dataController.playerData;
    var flashlightState = playerData.getFlashlightState (m_flashlightData.Key);

    if (flashlightState == null)
      return;

    // Destroy only takes effect at frame end, so the old stars remain children while new ones are
    // added. The star animation reads child indices after a 0.05 second delay.
    for (int t = m_upgradeContainer.childCount - 1; t > -1; t--) {
      Destroy (m_upgradeContainer.GetChild (t).gameObject);
    }

    m_flashlightTitleImage.SetNativeSize ();

    // A title 120 units wide gets a 140x37 backing, and one 80 units wide gets 111x37.
    if (m_flashlightTitleImage.rectTransform.sizeDelta.x > 100f) {
      m_titleContainer.sizeDelta = new Vector2 (140f, 37f);
    }
    else {
      m_titleContainer.sizeDelta = new Vector2 (111f, 37f);
    }

    // There is one star per upgrade plus one: upgrades = 3 gives four stars, and at level 2 stars
    // 0 and 1 are on.
    for (int i = 0; i < flashlightState.upgrades + 1; i++) {
      var star = Instantiate (m_upgradeStarPrefab);
      star.SetParent (m_upgradeContainer, false);
      star.name = string.Format ("UpgradeStar[{0}]", i);

      var toggle = star.GetComponent<Toggle> ();
      
      if (flashlightState.locked || !flashlightState.purchased) {
        toggle.isOn = false;
      }
      else {
        toggle.isOn = (flashlightState.level > i);
      }
    }

    // Animate
    if (!flashlightState.locked && flashlightState.purchased && m_currentFlashlightName.Equals (flashlightState.id) && m_currentUpgradeLevel < flashlightState.level) {
      DOVirtual.DelayedCall (0.05f, () => {
        var star = m_upgradeContainer.GetChild (flashlightState.level - 1);
        var toggle = (star.GetChild(0) as RectTransform);

        var startScale = 1.5f;
        toggle.localScale = new Vector3 (startScale, startScale, startScale);
        toggle
          .DOScale (Vector3.one, 1f)
          .SetEase (Ease.OutBounce)
          .SetDelay (0.5f);
      });
    }

    m_currentFlashlightName = flashlightState.id;
    m_currentUpgradeLevel = flashlightState.level;
  }
}
