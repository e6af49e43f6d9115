/*
 * Debug panel for choosing any active flashlight that has a prefab, plus an upgrade level, and
 * equipping it on exit. initialize must run first: it caches the controllers, hides the panel,
 * loads every flashlight definition and starts at the equipped one with its saved level. The
 * flashlight buttons cycle the list with wraparound, skip inactive or prefab-less entries, and
 * reset the level to 1. The upgrade buttons step the level between 1 and the upgrade count. Exit
 * writes the chosen level into the player's state for that flashlight and changes the player's
 * flashlight.
 */
using GameDataEditor;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DebugMenu : MonoBehaviour
{
  public CanvasGroup m_canvasGroup;
  public UIBackground m_background;
  public TextMeshProUGUI m_flashlightName;
  public Button m_nextFlashlightButton;
  public Button m_previousFlashlightButton;
  public RectTransform m_upgradeContent;
  public Button m_nextUpgradeButton;
  public Button m_previousUpgradeButton;
  public Button m_exitButton;

  ApplicationController m_appController;
  GameController m_gameController;
  DataController m_dataController;

  GameState m_gameState;
  Player m_player;

  int m_currentFlashlightIndex;
  GDEFlashlightData m_currentFlashlight;
  FlashlightState m_flashlightState;
  List<GDEFlashlightData> m_flashlights;

  int m_currentUpgradeLevel;

  public void initialize()
  {
    m_appController = Singleton<ApplicationController>.Instance;
    m_gameController = m_appController.getController<GameController>();
    m_dataController = m_appController.getController<DataController>();

    m_gameState = m_gameController.gameState;
    m_player = m_gameController.player;

    m_canvasGroup.alpha = 0f;
    m_canvasGroup.blocksRaycasts = false;
    m_canvasGroup.interactable = false;

    m_flashlights = GDEDataManager.GetAllItems<GDEFlashlightData>();

    // If no definition matches the equipped key, FindIndex returns −1 and the indexing on the next
    // line throws.
    m_currentFlashlightIndex = m_flashlights.FindIndex(x => x.Key == m_gameState.equipedFlashlight);
    m_currentFlashlight = m_flashlights[m_currentFlashlightIndex];

    m_flashlightName.text = m_currentFlashlight.name;

    m_flashlightState = m_dataController.playerData.getFlashlightState(m_currentFlashlight.Key);

    m_currentUpgradeLevel = m_flashlightState.level;
  }

  public void open()
  {
    m_canvasGroup.DOFade(1f, 0.5f);
    m_canvasGroup.blocksRaycasts = true;
    m_canvasGroup.interactable = true;

    m_background.fade(0f, 1f, 0.5f);

    m_nextFlashlightButton.onClick.AddListener(OnNextFlashlightButton);
    m_previousFlashlightButton.onClick.AddListener(OnPreviousFlashlightButton);

    m_nextUpgradeButton.onClick.AddListener(OnNextUpgradeButton);
    m_previousUpgradeButton.onClick.AddListener(OnPreviousUpgradeButton);

    m_exitButton.onClick.AddListener(OnExitButton);
  }

  public void close()
  {
    m_canvasGroup.DOFade(0f, 0.5f);
    m_canvasGroup.blocksRaycasts = false;
    m_canvasGroup.interactable = false;

    m_background.fade(1f, 0f, 0.5f);

    m_nextFlashlightButton.onClick.RemoveListener(OnNextFlashlightButton);
    m_previousFlashlightButton.onClick.RemoveListener(OnPreviousFlashlightButton);

    m_nextUpgradeButton.onClick.RemoveListener(OnNextUpgradeButton);
    m_previousUpgradeButton.onClick.RemoveListener(OnPreviousUpgradeButton);

    m_exitButton.onClick.RemoveListener(OnExitButton);
  }


  //----------------//
  //--  Internal  --//
  //----------------//
  void OnNextFlashlightButton()
  {
    bool isValid = false;
    // The loop needs at least one entry that is active and has a prefab in order to stop.
    while (!isValid)
    {
      m_currentFlashlightIndex++;
      // Wraps around: with four flashlights, index 3 moves on to 0.
      if (m_currentFlashlightIndex >= m_flashlights.Count)
      {
        m_currentFlashlightIndex = 0;
      }
      m_currentFlashlight = m_flashlights[m_currentFlashlightIndex];

      isValid = m_currentFlashlight.active && m_currentFlashlight.prefab != null;
    }

    m_currentUpgradeLevel = 1;

    refreshUpgradeButtons();
  }

  void OnPreviousFlashlightButton()
  {
    bool isValid = false;
    while (!isValid)
    {
      m_currentFlashlightIndex--;
      if (m_currentFlashlightIndex < 0)
      {
        m_currentFlashlightIndex = m_flashlights.Count - 1;
      }
      m_currentFlashlight = m_flashlights[m_currentFlashlightIndex];

      isValid = m_currentFlashlight.active && m_currentFlashlight.prefab != null;
    }

    m_currentUpgradeLevel = 1;

    refreshUpgradeButtons();
  }

  void OnNextUpgradeButton()
  {
    // There is no bound check here; the range is kept by refreshUpgradeButtons hiding the buttons
    // at the limits.
    m_currentUpgradeLevel++;

    refreshUpgradeButtons();
  }

  void OnPreviousUpgradeButton()
  {
    m_currentUpgradeLevel--;

    refreshUpgradeButtons();
  }

  void refreshUpgradeButtons()
  {
    // The next button shows while the level is below m_flashlightState.upgrades, and the previous
    // button while it is above 1. With 3 upgrades at level 1, only next is shown.
    m_nextUpgradeButton.gameObject.SetActive(m_currentUpgradeLevel < m_flashlightState.upgrades);
    m_previousUpgradeButton.gameObject.SetActive(m_currentUpgradeLevel > 1);

    m_flashlightName.text = m_currentFlashlight.name;

    for (int i = 0; i < m_upgradeContent.childCount; ++i)
    {
      Transform upgradeObj = m_upgradeContent.GetChild(i);
      // Child i is visible when i is below the upgrade count and toggled on when i is below the
      // level, so level 2 lights the first two children.
      upgradeObj.gameObject.SetActive(i < m_flashlightState.upgrades);

      Toggle toggle = upgradeObj.GetComponent<Toggle>();
      toggle.isOn = i < m_currentUpgradeLevel;
    }
  }

  void OnExitButton()
  {
    if (m_currentFlashlight != null)
    {
      PlayerData playerData = m_dataController.playerData;
      // The state is looked up for the selected key, which can differ from the m_flashlightState
      // cached in initialize.
      FlashlightState flashlightState = playerData.getFlashlightState(m_currentFlashlight.Key);
      flashlightState.level = m_currentUpgradeLevel;

      m_player.changeFlashlight(flashlightState.id);
    }

    close();
  }
}
