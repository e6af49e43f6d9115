/*
 * Drives a single flashlight's page. setFlashlight stores the data, looks up the player's state
 * for its key, loads its sprites and initializes the sign and charm container. refresh rebuilds
 * which widgets are visible: it first hides every optional widget, then turns on one set chosen by
 * state (locked, not purchased, upgradable, or maxed out). The last two also show a single
 * game-mode button picked by the mode index stored in the player's screen data. setFlashlight must
 * run before refresh, which returns early with a warning while data or state is null; selecting
 * the tab calls refresh.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class FlashlightPage : ViewComponent
{
    public FlashlightScreen             m_flashlightScreen { get; set; }

    public TextMeshProUGUI              m_flashlightCost { get; set; }

    public Button                       m_infoButton { get; set; }

    public Button                       m_upgradeContainer { get; set; }
    public Button                       m_upgradeConfirmContainer { get; set; }

    public Button                       m_purchaseContainer { get; set; }
    public GameObject                   m_lockedContainer { get; set; }
    public GameObject                   m_maxedOutContainer { get; set; }

    public GameObject                   m_flashlightTvContainer { get; set; }
    public FlashlightTv                 m_flashlightTv { get; set; }
    public GameObject                   m_upgradeFlashlightTvBackground { get; set; }

    public FlashlightSign               m_flashlightSign { get; set; }

    public Image                        m_flashlightIconImage;
    public Image                        m_flashlightIconShadow;
    public Image                        m_flashlightDropShadowImage;
    public Image                        m_flashlightLockedOverlay;
    public GameObject                   m_LockedIcon;

    public EquipCharmSlotContainer      m_charmContainer { get; set; }

    public GameObject                   m_lockedFlashlightConditionContainer { get; set; }
    public TextMeshProUGUI              m_lockedFlashlightConditionLabel { get; set; }

    public GameObject                   m_purchasePendingContainer { get; set; }

    public Button                       m_playButton { get; set; }
    public Button                       m_hardModeButton { get; set; }
    public Button                       m_bossRushButton { get; set; }
    public Button                       m_singleRoomButton { get; set; }
    public Button                       m_singleBossButton { get; set; }
    public Button                       m_cycleGameModeRight;
    public Button                       m_cycleGameModeLeft;

    public Button                       m_buyButton { get; set; }

    public GameDataEditor.GDEFlashlightData  flashlightData
    {
        get { return m_flashlightData; }
    }

    public FlashlightState flashlightState
    {
        get { return m_flashlightState; }
    }

    ////////////////////////////////////////////////////////////////////////////
    private GameDataEditor.GDEFlashlightData m_flashlightData;
    private FlashlightState                  m_flashlightState;


    public void setFlashlight(GameDataEditor.GDEFlashlightData p_flashlightData)
    {
        PlayerData playerData = m_dataController.playerData;

        m_flashlightData = p_flashlightData;

        if (m_flashlightData == null)
        {
            Debug.LogWarning("Flashlight data is null.");
            return;
        }

        // The state comes from player data by key and can be null; refresh checks for that before
        // using it.
        m_flashlightState = playerData.getFlashlightState(m_flashlightData.Key);

        // Set icon.
        m_flashlightIconImage.sprite = (string.Format("{0}-icon-big", m_flashlightData.spritePath)).ToSprite();
        // Sprite names are built by appending a suffix to spritePath. For a spritePath "x", three
        // images use "x-icon-big" and the drop shadow uses "x-drop-shadow".
        m_flashlightIconShadow.sprite = (string.Format("{0}-icon-big", m_flashlightData.spritePath)).ToSprite();
        m_flashlightDropShadowImage.sprite = (string.Format("{0}-drop-shadow", m_flashlightData.spritePath)).ToSprite();
        m_flashlightLockedOverlay.sprite = (string.Format("{0}-icon-big", m_flashlightData.spritePath)).ToSprite();

        m_flashlightSign.initialize();
        m_charmContainer.initialize();
    }

    public void refresh()
    {
        if (m_flashlightData == null)
        {
            Debug.LogWarning("Flashlight data is null.");
            return;
        }

        if (flashlightState == null)
        {
            Debug.LogWarningFormat("Flashlight state for {0} is null.", m_flashlightData.Key);
            return;
        }

        // Every optional widget is hidden here, so each branch below only switches on its own set.
        // A new widget must also be hidden here, or it can stay visible from an earlier state.
        m_upgradeContainer.gameObject.SetActive(false);
        m_upgradeConfirmContainer.gameObject.SetActive(false);

        m_purchaseContainer.gameObject.SetActive(false);
        m_lockedContainer.SetActive(false);
        m_maxedOutContainer.SetActive(false);

        m_charmContainer.gameObject.SetActive(false);

        m_lockedFlashlightConditionContainer.SetActive(false);

        m_playButton.gameObject.SetActive(false);
        m_hardModeButton.gameObject.SetActive(false);
        m_bossRushButton.gameObject.SetActive(false);
        m_singleBossButton.gameObject.SetActive(false);
        m_singleRoomButton.gameObject.SetActive(false);
        m_cycleGameModeLeft.gameObject.SetActive(false);
        m_cycleGameModeRight.gameObject.SetActive(false);

        m_buyButton.gameObject.SetActive(false);

        m_flashlightLockedOverlay.gameObject.SetActive(false);

        m_purchasePendingContainer.gameObject.SetActive(false);

        m_LockedIcon.SetActive(false);


        // The sign is refreshed in every state, before the branch is chosen.
        m_flashlightSign.setFlashlight(m_flashlightData);

        // Locked.
        if (flashlightState.locked)
        {
            m_lockedContainer.SetActive(true);
            m_lockedFlashlightConditionContainer.SetActive(true);

            m_buyButton.gameObject.SetActive(true);

            m_flashlightLockedOverlay.gameObject.SetActive(true);
            m_LockedIcon.SetActive(true);

            // This one flashlight has a fixed unlock text; every other locked flashlight shows the
            // level whose progression entry rewards it.
            if (flashlightData.Key == GameDataEditor.GDEItemKeys.Flashlight_OllysFlashlight)
            {
                m_lockedFlashlightConditionLabel.text = "LISTEN TO THE ENTIRETY OF OLLY'S TALE.";
            } else
            {
                // The level number comes from removing "Level" from the progression key, so a key
                // "Level7" shows as "level 7".
                GameDataEditor.GDELevelProgressionData levelProgressionData = PlayerUtils.levelProgress.Find(x => x.flashlightReward == m_flashlightData.Key);
                m_lockedFlashlightConditionLabel.text = string.Format("Purchasable at <color=white>level {0}</color>.", levelProgressionData.Key.Replace("Level", string.Empty));
            }
        }
        else if (!flashlightState.purchased)
        {
            // Unlocked but not yet bought: shows the cost, the buy button and the pending-purchase
            // panel.
            m_purchaseContainer.gameObject.SetActive(true);
            m_buyButton.gameObject.SetActive(true);
            m_flashlightCost.text = m_flashlightData.cost.ToString();
            m_purchasePendingContainer.gameObject.SetActive(true);
        }
        else if (flashlightState.level <= flashlightState.upgrades)
        {
            // Reached when bought and level does not exceed upgrades, e.g. level 2 with upgrades
            // 3; shows the charm slots and the upgrade button.
            m_charmContainer.gameObject.SetActive(true);
            m_charmContainer.setFlashlight(m_flashlightData);
            m_upgradeContainer.gameObject.SetActive(true);

            setupGameModeButtons();
        }
        else
        {
            // Bought with level above upgrades, e.g. level 4 with upgrades 3; the maxed-out panel
            // takes the place of the upgrade button.
            m_charmContainer.gameObject.SetActive(true);
            m_charmContainer.setFlashlight(m_flashlightData);
            m_maxedOutContainer.gameObject.SetActive(true);

            setupGameModeButtons();
        }
    }

    private void setupGameModeButtons()
    {
        // Only developer accounts can cycle modes. The arrows clamp the index to 0–4: at mode 4
        // only the left arrow shows, and at mode 0 only the right.
        if (m_dataController.playerData.solvavanAccountData.developer)
        {
            m_cycleGameModeRight.gameObject.SetActive(m_dataController.playerData.flashlightScreenData.currentGameMode < 4);
            m_cycleGameModeLeft.gameObject.SetActive(m_dataController.playerData.flashlightScreenData.currentGameMode > 0);
        }
        else
        {
            // Other accounts are forced back to mode 0 in the stored data. Their arrows stay
            // hidden because refresh hid them.
            m_dataController.playerData.flashlightScreenData.currentGameMode = 0;
        }

        // Exactly one of the five mode buttons is shown for indexes 0–4; any other value shows
        // none.
        if (m_dataController.playerData.flashlightScreenData.currentGameMode == 0)
        {
            m_playButton.gameObject.SetActive(true);
        } else if (m_dataController.playerData.flashlightScreenData.currentGameMode == 1) 
        {
            m_hardModeButton.gameObject.SetActive(true);
        } else if (m_dataController.playerData.flashlightScreenData.currentGameMode == 2)
        {
            m_bossRushButton.gameObject.SetActive(true);
        } else if (m_dataController.playerData.flashlightScreenData.currentGameMode == 3)
        {
            m_singleRoomButton.gameObject.SetActive(true);
        } else if (m_dataController.playerData.flashlightScreenData.currentGameMode == 4)
        {
            m_singleBossButton.gameObject.SetActive(true);
        }
    }

    public void OnTabSelected()
    {
        refresh();
    }

    /// <summary>
    /// Throws if called before setFlashlight has stored non-null data, since Key is read directly.
    /// </summary>
    public string getFlashlightKey()
    {
        return m_flashlightData.Key;
    }
}
