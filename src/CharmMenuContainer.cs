/*
 * Drives the charm detail panel. It shows one charm through a CharmView on the same GameObject and
 * offers purchase, upgrade and confirm buttons chosen from that charm's hidden, purchased and
 * level state. Pressing upgrade enters an upgrade mode: the background is swapped, the confirm
 * button and cost are shown, each description value that changes at the next level is highlighted,
 * and a coroutine flickers the next upgrade star until the mode ends. Purchases spend souls for
 * the slot selected in m_charmMenu and upgrades spend ectoplasm. Both end in refresh, which
 * re-runs setCharm so the buttons and view follow the new state.
 */
using DG.Tweening;
using GameDataEditor;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CharmMenuContainer : ViewComponent
{
    public CharmMenu m_charmMenu;
    public EquipCharmSlotContainer m_equippedCharmContainer;

    /// <summary>
    /// True while the panel is in upgrade mode; set only through setUpgradeActive(bool).
    /// </summary>
    private bool m_upgradeActive;
    protected CharmView m_charmView;

    public Button m_purchaseButton;
    public Button m_upgradeActiveButton;
    public Button m_upgradeConfirmButton;
    public TextMeshProUGUI m_upgradeCost;

    public Image m_charmMenuBackground;
    public Sprite m_charmMenuNormalSprite;
    public Sprite m_charmMenuUpgradeSprite;

    /// <summary>
    /// Loop flag for upgradeStarFlickerAnimation: the coroutine keeps running while this is true
    /// and stops within one 0.2 s wait after setUpgradeInactive clears it.
    /// </summary>
    public bool m_animateUpgradeStar;

    /// <summary>
    /// Holds the popup opened when ectoplasm falls short in OnUpgradeConfirm.
    /// </summary>
    private CurrencyConversionPopup m_currencyConversionPopup;

    // -------------------------------------------
    // Virtuals
    // -------------------------------------------

    public override void initialize()
    {
        base.initialize();

        // The CharmView must sit on the same GameObject, and it is initialized here before any
        // setCharm call reaches it. Each further initialize call would add another listener to
        // each of the three buttons.
        m_charmView = GetComponent<CharmView>();
        m_charmView.initialize();

        m_purchaseButton.onClick.AddListener(OnPurchaseButton);
        m_upgradeActiveButton.onClick.AddListener(OnUpgradeActive);
        m_upgradeConfirmButton.onClick.AddListener(OnUpgradeConfirm);
    }

    // -------------------------------------------
    // Public
    // -------------------------------------------

    /// <summary>
    /// Set the charm to show
    /// </summary>
    public void setCharm(GDECharmData p_charmData)
    {
        // Leaves upgrade mode first, which restores the normal background, stops the star flicker
        // and clears the animated description, so a newly shown charm never starts in upgrade
        // mode.
        setUpgradeActive(false);

        m_charmView.setCharm(p_charmData);

        // Exactly one branch picks the buttons: a hidden charm shows none, an unpurchased one
        // shows purchase, a purchased one with levels left shows upgrade, and a fully upgraded one
        // shows none.
        if (m_charmView.charmState.hidden)
        {
            m_purchaseButton.gameObject.SetActive(false);
            m_upgradeActiveButton.gameObject.SetActive(false);
            m_upgradeConfirmButton.gameObject.SetActive(false);
        }
        else if (!m_charmView.charmState.purchased)
        {
            m_purchaseButton.gameObject.SetActive(true);
            m_upgradeActiveButton.gameObject.SetActive(false);
            m_upgradeConfirmButton.gameObject.SetActive(false);
        }
        else if (m_charmView.charmState.level - 1 < m_charmView.charmState.upgrades)
        {
            m_purchaseButton.gameObject.SetActive(false);
            m_upgradeActiveButton.gameObject.SetActive(true);
            m_upgradeConfirmButton.gameObject.SetActive(false);
        }
        else
        {
            m_purchaseButton.gameObject.SetActive(false);
            m_upgradeActiveButton.gameObject.SetActive(false);
            m_upgradeConfirmButton.gameObject.SetActive(false);
        }
    }

    public void refresh()
    {
        // Rebuilds the panel for the charm already shown. CharmView.setCharm fetches the state
        // again from player data, so the buttons reflect a purchase or upgrade made just before.
        setCharm(m_charmView.charmData);
    }

    /// <summary>
    /// Set upgrade state to active or inactive
    /// </summary>
    public void setUpgradeActive(bool p_active)
    {
        // The flag is stored before either branch runs, because setUpgradeActive() and
        // setUpgradeInactive() don't set it themselves.
        m_upgradeActive = p_active;

        if (m_upgradeActive)
        {
            setUpgradeActive();
        }
        else
        {
            setUpgradeInactive();
        }
    }

    /// <summary>
    /// Set upgrade state to active
    /// </summary>
    private void setUpgradeActive()
    {
        // Only the confirm button stays visible in upgrade mode; setCharm restores the others when
        // it next runs.
        m_charmMenuBackground.sprite = m_charmMenuUpgradeSprite;
        m_purchaseButton.gameObject.SetActive(false);
        m_upgradeActiveButton.gameObject.SetActive(false);
        m_upgradeConfirmButton.gameObject.SetActive(true);

        // Stat rows for the current level and the next one; each comparison below checks a stat in
        // both rows to decide whether it changes on upgrade. The upgrade button that leads here is
        // shown by setCharm only below the top level.
        GDECharmUpgradesData currentValues = CharmUtils.getCharmUpgradeData(m_charmView.charmData.Key, m_charmView.charmState.level);
        GDECharmUpgradesData newValues = CharmUtils.getCharmUpgradeData(m_charmView.charmData.Key, m_charmView.charmState.level + 1);

        // N0 formats the price with group separators and no decimals, e.g. 12500 shows as 12,500
        // in an English culture.
        m_upgradeCost.text = m_charmView.charmState.getUpgradePrice().ToString("N0");

        // Starts from the raw description with its {property} placeholders still in it.
        string descriptionActive = m_charmView.charmData.description;
        // A float stat counts as changed on any nonzero difference, since float.Epsilon is the
        // smallest positive float; the placeholder is then wrapped in a color tag and a
        // side-to-side animation tag. Where the search string ends in x or %, only a placeholder
        // followed by that suffix in the description is highlighted, and the suffix moves inside
        // the tags.
        if (Mathf.Abs(currentValues.heartsModifier - newValues.heartsModifier) > float.Epsilon)
        {
            descriptionActive = descriptionActive.Replace("{heartsModifier}", "<color=#99ffa6><anim=side-to-side>{heartsModifier}</anim></color>");
        }

        if (Mathf.Abs(currentValues.soulHeartModifier - newValues.soulHeartModifier) > float.Epsilon)
        {
            descriptionActive = descriptionActive.Replace("{soulHeartModifier}", "<color=#99ffa6><anim=side-to-side>{soulHeartModifier}</anim></color>");
        }

        if (Mathf.Abs(currentValues.heartDropMultiplier - newValues.heartDropMultiplier) > float.Epsilon)
        {
            descriptionActive = descriptionActive.Replace("{heartDropMultiplier}x", "<color=#99ffa6><anim=side-to-side>{heartDropMultiplier}x</anim></color>");
        }

        if (Mathf.Abs(currentValues.ectoplasmDropMultiplier - newValues.ectoplasmDropMultiplier) > float.Epsilon)
        {
            descriptionActive = descriptionActive.Replace("{ectoplasmDropMultiplier}x", "<color=#99ffa6><anim=side-to-side>{ectoplasmDropMultiplier}x</anim></color>");
        }

        if (Mathf.Abs(currentValues.healAfterRoomAmount - newValues.healAfterRoomAmount) > float.Epsilon)
        {
            descriptionActive = descriptionActive.Replace("{healAfterRoomAmount}", "<color=#99ffa6><anim=side-to-side>{healAfterRoomAmount}</anim></color>");
        }

        if (Mathf.Abs(currentValues.invincibilityTimeMultiplier - newValues.invincibilityTimeMultiplier) > float.Epsilon)
        {
            descriptionActive = descriptionActive.Replace("{invincibilityTimeMultiplier}x", "<color=#99ffa6><anim=side-to-side>{invincibilityTimeMultiplier}x</anim></color>");
        }

        if (Mathf.Abs(currentValues.invincibilityTimeMultiplier - newValues.invincibilityTimeMultiplier) > float.Epsilon)
        {
            descriptionActive = descriptionActive.Replace("{invincibilityTimeMultiplier}x", "<color=#99ffa6><anim=side-to-side>{invincibilityTimeMultiplier}x</anim></color>");
        }

        if (Mathf.Abs(currentValues.soulHeartDropMultiplier - newValues.soulHeartDropMultiplier) > float.Epsilon)
        {
            descriptionActive = descriptionActive.Replace("{soulHeartDropMultiplier}x", "<color=#99ffa6><anim=side-to-side>{soulHeartDropMultiplier}%</anim></color>");
        }

        if (Mathf.Abs(currentValues.soulDropMultiplier - newValues.soulDropMultiplier) > float.Epsilon)
        {
            descriptionActive = descriptionActive.Replace("{soulDropMultiplier}x", "<color=#99ffa6><anim=side-to-side>{soulDropMultiplier}%</anim></color>");
        }

        if (Mathf.Abs(currentValues.chainDrainMultiplier - newValues.chainDrainMultiplier) > float.Epsilon)
        {
            descriptionActive = descriptionActive.Replace("{chainDrainMultiplier}x", "<color=#99ffa6><anim=side-to-side>{chainDrainMultiplier}x</anim></color>");
        }
        
        // Fire and poison choose the search form by the sign of the next-level value: a negative
        // value searches for {name}%, while zero or positive searches for {name}x. Only the form
        // present in the description gets highlighted.
        if (Mathf.Abs(currentValues.fireDamageMultiplier - newValues.fireDamageMultiplier) > float.Epsilon)
        {
            if (newValues.fireDamageMultiplier < 0)
            {
                descriptionActive = descriptionActive.Replace("{fireDamageMultiplier}%", "<color=#99ffa6><anim=side-to-side>{fireDamageMultiplier}%</anim></color>");
            }
            else
            {
                descriptionActive = descriptionActive.Replace("{fireDamageMultiplier}x", "<color=#99ffa6><anim=side-to-side>{fireDamageMultiplier}x</anim></color>");
            }
            
        }
        
        if (Mathf.Abs(currentValues.poisonDamageMultiplier - newValues.poisonDamageMultiplier) > float.Epsilon)
        {
            if (newValues.poisonDamageMultiplier < 0)
            {
                descriptionActive = descriptionActive.Replace("{poisonDamageMultiplier}%", "<color=#99ffa6><anim=side-to-side>{poisonDamageMultiplier}%</anim></color>");
            }
            else
            {
                descriptionActive = descriptionActive.Replace("{poisonDamageMultiplier}x", "<color=#99ffa6><anim=side-to-side>{poisonDamageMultiplier}x</anim></color>");
            }
        }
        
        if (Mathf.Abs(currentValues.physicalDamageMultiplier - newValues.physicalDamageMultiplier) > float.Epsilon)
        {
            descriptionActive = descriptionActive.Replace("{physicalDamageMultiplier}x", "<color=#99ffa6><anim=side-to-side>{physicalDamageMultiplier}x</anim></color>");
        }

        if (Mathf.Abs(currentValues.projectileDamageMultiplier - newValues.projectileDamageMultiplier) > float.Epsilon)
        {
            descriptionActive = descriptionActive.Replace("{projectileDamageMultiplier}x", "<color=#99ffa6><anim=side-to-side>{projectileDamageMultiplier}x</anim></color>");
        }

        if (Mathf.Abs(currentValues.speedMultiplier - newValues.speedMultiplier) > float.Epsilon)
        {
            descriptionActive = descriptionActive.Replace("{speedMultiplier}x", "<color=#99ffa6><anim=side-to-side>{speedMultiplier}x</anim></color>");
        }

        if (Mathf.Abs(currentValues.bossHealthMultiplier - newValues.bossHealthMultiplier) > float.Epsilon)
        {
            descriptionActive = descriptionActive.Replace("{bossHealthMultiplier}x", "<color=#99ffa6><anim=side-to-side>{bossHealthMultiplier}x</anim></color>");
        }
     
        if (Mathf.Abs(currentValues.heartCollectedMultiplier - newValues.heartCollectedMultiplier) > float.Epsilon)
        {
            descriptionActive = descriptionActive.Replace("{heartCollectedMultiplier}x", "<color=#99ffa6><anim=side-to-side>{heartCollectedMultiplier}x</anim></color>");
        }

        if (Mathf.Abs(currentValues.noDamagePercentChance - newValues.noDamagePercentChance) > float.Epsilon)
        {
            descriptionActive = descriptionActive.Replace("{noDamagePercentChance}%", "<color=#99ffa6><anim=side-to-side>{noDamagePercentChance}%</anim></color>");
        }

        // These stats are compared exactly with != rather than with a tolerance.
        if (currentValues.soulRemovalAfterRoom != newValues.soulRemovalAfterRoom)
        {
            descriptionActive = descriptionActive.Replace("{soulRemovalAfterRoom}", "<color=#99ffa6><anim=side-to-side>{soulRemovalAfterRoom}</anim></color>");
        }

        if (currentValues.soulGainFromEating != newValues.soulGainFromEating)
        {
            descriptionActive = descriptionActive.Replace("{soulGainFromEating}", "<color=#99ffa6><anim=side-to-side>{soulGainFromEating}</anim></color>");
        }

        if (currentValues.dropEmberStepCount != newValues.dropEmberStepCount)
        {
            descriptionActive = descriptionActive.Replace("{dropEmberStepCount}", "<color=#99ffa6><anim=side-to-side>{dropEmberStepCount}</anim></color>");
        }

        if (currentValues.bubbleGumShieldHealth != newValues.bubbleGumShieldHealth)
        {
            descriptionActive = descriptionActive.Replace("{bubbleGumShieldHealth}", "<color=#99ffa6><anim=side-to-side>{bubbleGumShieldHealth}</anim></color>");
        }

        if (Mathf.Abs(currentValues.ectoplasmDropMultiplier - newValues.ectoplasmDropMultiplier) > float.Epsilon)
        {
            descriptionActive = descriptionActive.Replace("{ectoplasmDropMultiplier}x", "<color=#99ffa6><anim=side-to-side>{ectoplasmDropMultiplier}x</anim></color>");
        }

        if (Mathf.Abs(currentValues.heartDrainMultiplier - newValues.heartDrainMultiplier) > float.Epsilon)
        {
            descriptionActive = descriptionActive.Replace("{heartDrainMultiplier}x", "<color=#99ffa6><anim=side-to-side>{heartDrainMultiplier}x</anim></color>");
        }

        if (currentValues.enemyDestroyCount != newValues.enemyDestroyCount)
        {
            descriptionActive = descriptionActive.Replace("{enemyDestroyCount}", "<color=#99ffa6><anim=side-to-side>{enemyDestroyCount}</anim></color>");
        }

        if (currentValues.ectoplasmNumber != newValues.ectoplasmNumber)
        {
            descriptionActive = descriptionActive.Replace("{ectoplasmNumber}", "<color=#99ffa6><anim=side-to-side>{ectoplasmNumber}</anim></color>");
        }

        if (currentValues.soulNumber != newValues.soulNumber)
        {
            descriptionActive = descriptionActive.Replace("{soulNumber}", "<color=#99ffa6><anim=side-to-side>{soulNumber}</anim></color>");
        }
        
        if (Mathf.Abs(currentValues.xpPercentBonus - newValues.xpPercentBonus) > float.Epsilon)
        {
            descriptionActive = descriptionActive.Replace("{xpPercentBonus}%", "<color=#99ffa6><anim=side-to-side>{xpPercentBonus}%</anim></color>");
        }

        // Runs after all tagging and passes level + 1, so the tagged text is resolved against the
        // next level's values rather than the current ones.
        descriptionActive = CharmUtils.replacePropertiesWithValues(descriptionActive, m_charmView.charmData.Key, m_charmView.charmState.level + 1);

        // The text goes through the label's TextAnimation with the second argument true;
        // setUpgradeInactive later calls cleanup on the same component.
        TextAnimation descriptionAnimator = m_charmView.m_descriptionLabel.GetComponent<TextAnimation>();
        descriptionAnimator.SetText(descriptionActive, true);
      
        // The flag is set before StartCoroutine so the loop condition holds on the coroutine's
        // first check.
        m_animateUpgradeStar = true;
        StartCoroutine(upgradeStarFlickerAnimation());
    }

    /// <summary>
    /// Set upgrade state to inactive
    /// </summary>
    private void setUpgradeInactive()
    {
        // Clearing the flag lets a running flicker coroutine exit at its next check, where it
        // leaves the star's first child visible.
        m_charmMenuBackground.sprite = m_charmMenuNormalSprite;
        m_animateUpgradeStar = false;

        TextAnimation descriptionAnimator = m_charmView.m_descriptionLabel.GetComponent<TextAnimation>();
        descriptionAnimator.cleanup();
    }

    /// <summary>
    /// Flicker the upgrade star
    /// </summary>
    private IEnumerator upgradeStarFlickerAnimation()
    {
        RectTransform starHolder = m_charmView.m_upgradeStarView;
        // Child index level is the next star. With level 2, the stars at indices 0 and 1 are
        // already on, and index 2 is the one gained by upgrading. CharmView.setCharm activates
        // upgrades + 1 stars, so this child exists below the top level.
        Transform star = starHolder.GetChild(m_charmView.charmState.level);
        Toggle starToggle = star.GetComponent<Toggle>();

        // The toggle stays on for the whole flicker; only the toggle's first child blinks, being
        // hidden and shown every 0.2 s.
        starToggle.isOn = true;

        while (m_animateUpgradeStar)
        {
            yield return new WaitForSeconds(0.2f);

            // Checked after each wait so the loop stops within 0.2 s of the flag clearing instead
            // of finishing a full cycle.
            if (!m_animateUpgradeStar)
            {
                break;
            }

            star.GetChild(0).gameObject.SetActive(false);

            yield return new WaitForSeconds(0.2f);

            if (!m_animateUpgradeStar)
            {
                break;
            }

            star.GetChild(0).gameObject.SetActive(true);
        }

        // Restores the first child after whichever wait the loop exited on, so the star isn't left
        // hidden.
        star.GetChild(0).gameObject.SetActive(true);
    }

    // -------------------------------------------
    // Private
    // -------------------------------------------

    /// <summary>
    /// Called when the purchase button is pressed, will attempt to purchase the charm in the slot
    /// </summary>
    private void OnPurchaseButton()
    {
        // Buys the charm in the slot selected in the charm menu, not the one in m_charmView; with
        // no selected slot nothing happens.
        CharmSlot slot = m_charmMenu.currentSelectedSlot;

        if (slot)
        {
            GDECharmData data = slot.charmData;
            PlayerData playerData = m_dataController.playerData;

            CharmState state = playerData.charmData.getCharmState(data.Key);

            // Guards against paying twice for a charm already owned.
            if (state.purchased)
            {
                return;
            }

            // The charm is affordable when its price does not exceed the souls held; e.g. a price
            // of 300 with 300 souls buys. After payment the state is marked purchased, the charm
            // pages and this panel are rebuilt, and then the challenge and achievement hooks are
            // notified.
            if (data.price <= playerData.souls)
            {
                m_economyController.purchaseUsingSouls(data.price, "charm", data.Key);
                state.purchased = true;
                m_charmMenu.refreshCharmPages(m_equippedCharmContainer.flashlightState);
                refresh();

                m_dailyChallengeController.OnPurchaseCharm();
                m_achievementsController.OnPurchaseCharm();
            }
            else
            {
                // With too few souls, the flashlight screen is refreshed and the state switches to
                // the store instead of buying.
                m_charmMenu.m_flashlightScreen.refresh();
                m_stateController.changeState(StateDefinition.STORE);
            }
        }
    }

    /// <summary>
    /// Called when the upgrade button is pressed to enable the upgrade state
    /// </summary>
    private void OnUpgradeActive()
    {
        setUpgradeActive(true);
    }

    /// <summary>
    /// Called when confirming upgrade
    /// </summary>
    private void OnUpgradeConfirm()
    {
        if (m_charmView == null)
        {
            return;
        }

        PlayerData playerData = m_dataController.playerData;
        GDECharmUpgradesData newValues = CharmUtils.getCharmUpgradeData(m_charmView.charmData.Key, m_charmView.charmState.level + 1);

        // The upgrade goes ahead when the ectoplasm held covers the current upgrade price.
        // getUpgradePrice is read before upgrade() changes the level, so the price paid is the one
        // shown.
        if (playerData.ectoplasm >= m_charmView.charmState.getUpgradePrice())
        {
            m_economyController.purchaseUsingEctoplasm(m_charmView.charmState.getUpgradePrice(), "charm_upgrade", m_charmView.charmData.Key);

            // The state is fetched from player data again and upgraded in place; refresh then
            // rebuilds the view and leaves upgrade mode through setCharm.
            CharmState state = playerData.charmData.getCharmState(m_charmView.charmData.Key);
            state.upgrade();

            refresh();

            m_dailyChallengeController.OnUpgradeCharm();
            m_achievementsController.OnUpgradedCharm(m_charmView.charmData);
        }
        else
        {
            // On a shortfall the conversion popup is told the missing amount: a price of 500 with
            // 320 ectoplasm passes 180.
            m_currencyConversionPopup = m_viewController.open<CurrencyConversionPopup>(ViewDefinition.CURRENCY_CONVERSION_POPUP);
            m_currencyConversionPopup.setEcoplasmNeeded(m_charmView.charmState.getUpgradePrice() - playerData.ectoplasm);
        }
    }
}
