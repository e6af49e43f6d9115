/*
 * Runs a popup that sells an ads-free in-app purchase. While the launch sale is available, it uses
 * the sale product and a live countdown. Otherwise it uses the regular product and hides the sale
 * text. The regular product's price is shown as the original price. Opening scales the panel in
 * and then loops a staggered punch animation. A successful purchase marks the sale as bought and
 * steps through three reward screens in order, each waiting for the reward screen's closeComplete
 * before moving on.
 */
using UnityEngine;
using DG.Tweening;
using GameDataEditor;
using EasyMobile;
using UnityEngine.Purchasing;
using System.Collections;
using TMPro;
using UnityEngine.UI;

public class SalePromotion : CnCView
{
    public TextMeshProUGUI m_timeRemaining;
    public IAPItem m_launchSaleItem;
    public TextMeshProUGUI m_adsRemovalOriginalPrice;
    public Button m_closeButton;
    public CanvasGroup m_loadingOverlay;
    public TextMeshProUGUI m_loadingLabel;

    [Header("Animation")]
    public CanvasGroup m_background;
    public RectTransform m_container;
    public RectTransform m_noAdsRect;
    public RectTransform m_gooberRect;
    public RectTransform m_gorgersLampRect;
    public RectTransform m_buyNowRect;

    [Header("Misc")]
    public TextMeshProUGUI m_title;
    public TextMeshProUGUI m_subTitle;
    public GameObject m_timeRemainingSubText;
    public GameObject m_originalPriceObject;

    /// <summary>
    /// True only while the sale countdown is shown. Clearing it stops Update's work.
    /// </summary>
    private bool m_updateTime;
    private Sequence m_sequence;

    private LootBoxRewardScreen m_rewardScreen;

    /// <summary>
    /// Set by OnLootBoxOpened and polled once per frame by showAllRewards.
    /// </summary>
    private bool m_closeLootBoxClicked;

    public event System.Action closeAction = () => { };

    public override void initialize(ApplicationController p_controller)
    {
        base.initialize(p_controller);

        if (m_dataController.playerData.launchSaleData.available())
        {
            m_launchSaleItem.setItemId("Launch Sale - Ads Free Pack");
            m_updateTime = true;
        }
        else
        {
            m_launchSaleItem.setItemId("Ads Free Pack");

            m_title.text = "ADS FREE PACK";
            m_subTitle.text = "SPOOKY GOOD DEAL!!";
            m_timeRemainingSubText.SetActive(false);
            m_originalPriceObject.SetActive(false);

            Utils.setActive(m_timeRemaining, false);
            m_updateTime = false;
        }

        // Always reads the regular pack, so during the sale the label shows the non-sale price for
        // comparison.
        UnityEngine.Purchasing.Product product = InAppPurchasing.GetProduct("Ads Free Pack");
        m_adsRemovalOriginalPrice.text = product.metadata.localizedPriceString;

        m_launchSaleItem.purchaseStartedHandler += OnPurchaseStart;
        m_launchSaleItem.purchaseCompleteHandler += OnPurchaseSuccessful;
        m_launchSaleItem.purchaseFailureHandler += OnPurchaseFailure;
        m_closeButton.onClick.AddListener(OnClosePromotion);
    }

    public override void open()
    {
        m_background.alpha = 0;
        m_background.DOFade(1, 0.5f);

        m_container.localScale = Vector3.zero;
        // The looping punch animation starts only after the scale-in completes.
        m_container.DOScale(Vector3.one, 1).SetEase(Ease.OutBack).OnComplete(animate);

        
    }

    /// <summary>
    /// Raises closeAction before the base close.
    /// </summary>
    public override void close()
    {
        closeAction();
        base.close();
    }

    public void Update()
    {
        if (!m_updateTime)
        {
            return;
        }

        LaunchSaleData launchSaleData = m_dataController.playerData.launchSaleData;

        // timeLeft in launch sale data is used as a deadline in ticks, so this difference is ticks
        // remaining. For example, 90061 seconds left gives TotalHours 25 and displays "25:01:01".
        // Hours come from TotalHours, so they do not wrap at 24.
        long timeLeft = launchSaleData.timeLeft - System.DateTime.Now.Ticks;

        if (timeLeft > 0)
        {
            System.TimeSpan remainingTimeSpan = new System.TimeSpan(timeLeft);
            m_timeRemaining.text = string.Format("{0}:{1}:{2}", ((int)remainingTimeSpan.TotalHours).ToString("D2"), remainingTimeSpan.Minutes.ToString("D2"), remainingTimeSpan.Seconds.ToString("D2"));
        }
        else
        {
            // The flag is cleared before closing so that later frames do not request the close
            // again.
            m_updateTime = false;
            m_viewController.close(ViewDefinition.SALE_PROMOTION);
        }
    }

    /// <summary>
    /// Four 1s punches start 0.5s apart at 0, 0.5, 1.0 and 1.5s. One pass therefore lasts 2.5s, and
    /// SetLoops(-1) repeats it indefinitely.
    /// </summary>
    private void animate()
    {
        float strength = 0.1f;
        float duration = 1f;

        float baseInterval = duration * 0.5f;

        m_sequence = DOTween.Sequence();
        m_sequence.Append(m_noAdsRect.DOPunchScale(Vector3.one * strength, duration, 2));
        m_sequence.Insert(baseInterval, m_gooberRect.DOPunchScale(Vector3.one * strength, duration, 2));
        m_sequence.Insert(baseInterval * 2, m_gorgersLampRect.DOPunchScale(Vector3.one * strength, duration, 2));
        m_sequence.Insert(baseInterval * 3, m_buyNowRect.DOPunchScale(Vector3.one * strength, duration, 2));
        m_sequence.SetLoops(-1);
    }

    private void showLoadingOverlay(string p_message)
    {
        // While shown, the overlay takes raycasts, which stops clicks from reaching the controls
        // behind it during a store request.
        m_loadingOverlay.blocksRaycasts = true;
        m_loadingOverlay.DOFade(1, 0.5f);

        m_loadingLabel.text = p_message;
    }

    private void hideLoadingOverlay()
    {
        m_loadingOverlay.blocksRaycasts = false;
        m_loadingOverlay.DOFade(0, 0.5f);
    }

    private void OnPurchaseStart(string p_id)
    {
        // Stays disabled unless the purchase fails. The success path leaves it off.
        m_launchSaleItem.m_purchaseButton.interactable = false;

        showLoadingOverlay("CONNECTING TO STORE...");
    }

    private void OnPurchaseSuccessful(IAPProduct p_product)
    {
        LaunchSaleData launchSaleData = m_dataController.playerData.launchSaleData;
        launchSaleData.purchased = true;

        hideLoadingOverlay();

        StartCoroutine(showAllRewards());
    }

    private void OnPurchaseFailure(IAPProduct p_product)
    {
        m_launchSaleItem.m_purchaseButton.interactable = true;

        hideLoadingOverlay();

        GenericPopupChoice choicePopup = m_viewController.open<GenericPopupChoice>(ViewDefinition.GENERIC_POPUP_CHOICE);

        choicePopup.setPopupInfo("UH-OH", "SOMETHING WENT WRONG WITH YOUR PURCHASE, PLEASE TRY AGAIN.", false);
    }

    /// <summary>
    /// Disables purchasing and detaches this handler, so a second click cannot start another close.
    /// If the view controller reports that it did not close the promotion, close() is called
    /// directly so closeAction still fires.
    /// </summary>
    private void OnClosePromotion()
    {
        if (m_launchSaleItem && m_launchSaleItem.m_purchaseButton)
        {
            m_launchSaleItem.m_purchaseButton.interactable = false;
        }

        if (m_closeButton)
        {
            m_closeButton.onClick.RemoveListener(OnClosePromotion);
        }


        if (!m_viewController.close(ViewDefinition.SALE_PROMOTION))
        {
            close();  
        }
    }

    /// <summary>
    /// Detaches the close button so the promotion cannot be dismissed mid-sequence. It then shows
    /// the Remove Ads, Charm_pupCharm and Flashlight_GorgersLamp rewards one after another on the
    /// same reward screen. Finally it closes both the reward screen and the promotion.
    /// </summary>
    private IEnumerator showAllRewards()
    {
        m_closeButton.onClick.RemoveListener(OnClosePromotion);

        m_rewardScreen = m_viewController.open<LootBoxRewardScreen>(ViewDefinition.LOOT_BOX_REWARDS_SCREEN);
        m_rewardScreen.setupIapReward("Remove Ads", LootBoxRewardScreen.LootBoxType.NORMAL);
        m_rewardScreen.closeComplete += OnLootBoxOpened;
        // The flag is reset after subscribing, and the loop below yields one frame per check until
        // closeComplete sets it.
        m_closeLootBoxClicked = false;

        while (!m_closeLootBoxClicked)
        {
            yield return null;
        }

        m_rewardScreen.setupCharmReward(m_dataController.playerData.charmData.getCharmState(GDEItemKeys.Charm_pupCharm), LootBoxRewardScreen.LootBoxType.NORMAL);
        m_rewardScreen.closeComplete += OnLootBoxOpened;
        m_closeLootBoxClicked = false;

        while (!m_closeLootBoxClicked)
        {
            yield return null;
        }

        m_rewardScreen.setupFlashlightReward(m_dataController.playerData.getFlashlightState(GDEItemKeys.Flashlight_GorgersLamp), LootBoxRewardScreen.LootBoxType.NORMAL);
        m_rewardScreen.closeComplete += OnLootBoxOpened;
        m_closeLootBoxClicked = false;

        while (!m_closeLootBoxClicked)
        {
            yield return null;
        }

        // The reward screen is closed before the promotion itself.
        m_viewController.close(ViewDefinition.LOOT_BOX_REWARDS_SCREEN);
        m_viewController.close(ViewDefinition.SALE_PROMOTION);
    }

    private void OnLootBoxOpened()
    {
        m_closeLootBoxClicked = true;
    }
}
