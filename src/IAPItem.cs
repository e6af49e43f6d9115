/*
 * Drives one store entry. setItemId binds a product id and configures the price, sold-out view and
 * purchase button. purchaseProduct rechecks availability, then either raises Pressed for fake
 * items or starts a real purchase, subscribing to the shared IAP controller's completion and
 * failure events. Whichever result arrives removes both subscriptions and clears the visual grant
 * flag before forwarding the result. The Soul Doubler entry switches its description and animator
 * depending on adsRemoved.
 */
using System;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using EasyMobile;
using TMPro;

public class IAPItem : ViewComponent
{
    /// <summary>
    /// When set, a purchase that passes the availability check raises Pressed instead of buying.
    /// </summary>
    public bool m_fake;
    public Button m_purchaseButton;
    public TextMeshProUGUI m_descriptionLabel;
    public TextMeshProUGUI m_price;
    public GameObject m_soldOutView;
    public Animator m_iconAnimator;
    public GameObject m_description1;
    public GameObject m_description2;

    private string m_id;
    private Product m_product;

    public event Action Pressed = delegate {};
    public event Action<string> purchaseStartedHandler = delegate {};
    public event Action<IAPProduct> purchaseCompleteHandler = delegate {};
    public event Action<IAPProduct> purchaseFailureHandler = delegate {};

    public string id
    {
        get
        {
            return m_id;
        }
    }

    public void setItemId(string p_id)
    {
        // initialize runs on every rebinding, including the refresh after each completed purchase.
        initialize();
        m_id = p_id;
        m_product = InAppPurchasing.GetProduct(m_id);
        // Listeners are cleared before any are added, so repeated calls never stack purchase
        // handlers.
        m_purchaseButton.onClick.RemoveAllListeners();
        
        // An item that cannot be bought is shown as sold out. This covers offline play, a missing
        // price and items the player already owns.
        if (!canBePurchased())
        {
            if(m_soldOutView != null)
            {
                m_soldOutView.SetActive(true);
            }
            if(m_purchaseButton)
            {
                m_purchaseButton.interactable = false;
            }
        }
        else if(m_product != null && m_product.metadata != null)
        {
            if(m_soldOutView)
            {
                m_soldOutView.SetActive(false);
            }
            if(m_purchaseButton)
            {
                m_purchaseButton.interactable = true;
            }
            if(m_price != null)
            {
                m_price.text = m_product.metadata.localizedPriceString;
            }
            if(m_descriptionLabel != null)
            {
                m_descriptionLabel.text = getLabelForItem(m_id);
            }
            m_purchaseButton.onClick.AddListener(purchaseProduct);
        }

        if(m_id.Equals("Soul Doubler"))
        {
            if(m_iconAnimator)
            {
                if(m_dataController.playerData.adsRemoved)
                {
                    m_iconAnimator.SetTrigger("x4");
                    m_description1.SetActive(false);
                    m_description2.SetActive(true);
                }
                else
                {
                    m_description1.SetActive(true);
                    m_description2.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Repeats the Soul Doubler check every frame so the display follows changes to adsRemoved.
    /// While ads are removed, the x4 trigger is set again each frame.
    /// </summary>
    public void Update()
    {
        if(string.IsNullOrEmpty(m_id))
        {
            return;
        }

        if(m_id.Equals("Soul Doubler"))
        {
            if(m_iconAnimator)
            {
                if(m_dataController.playerData.adsRemoved)
                {
                    m_iconAnimator.SetTrigger("x4");
                    m_description1.SetActive(false);
                    m_description2.SetActive(true);
                }
                else
                {
                    m_description1.SetActive(true);
                    m_description2.SetActive(false);
                }
            }
        }
    }

    public bool canBePurchased()
    {
        if(string.IsNullOrEmpty(m_id))
        {
            return false;
        }

        if(m_product == null || m_product.metadata == null || string.IsNullOrEmpty(m_product.metadata.localizedPriceString))
        {
            return false;
        }

        // Availability also depends on network reachability and, on iPhone only, on the controller
        // allowing purchases. The same item can therefore change between purchasable and not
        // between calls.
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }

        if(Application.platform == RuntimePlatform.IPhonePlayer && !m_iapController.purchasesEnabled)
        {
            return false;
        }

        bool canBeBought = true;

        // These ids become unavailable once the matching player flag is set; any other id stays
        // purchasable.
        switch(m_id)
        {
            case "Remove Ads":
                canBeBought = !m_dataController.playerData.adsRemoved;
                break;
            case "Soul Doubler":
                canBeBought = !m_dataController.playerData.soulDoublerObtained;
                break;
            case "Ads Free Pack":
                canBeBought = !m_dataController.playerData.launchSaleData.purchased;
                break;
            case "Ghost Key":
                canBeBought = !m_dataController.playerData.ghostGiftData.keyObtained;
                break;

        }

        return canBeBought;
    }

    public void purchaseProduct()
    {
        if(!canBePurchased())
        {
            // A failed check reports failure with a null product, so failure listeners must accept
            // null.
            purchaseFailureHandler(null);
            return;
        }
        if(m_fake)
        {
            Pressed();
            return;
        }
        purchaseStartedHandler(m_id);
        m_iapController.m_grantItemsVisual = true;
        // These subscriptions are removed in both result handlers, which limits them to one
        // purchase attempt.
        m_iapController.PurchaseCompleted += OnPurchaseComplete;
        m_iapController.PurchaseFailed += OnPurchaseFailed;
        InAppPurchasing.Purchase(m_id);
    }

    private void OnPurchaseComplete(IAPProduct p_product)
    {
        // Rebinding refreshes the button and the sold-out view, so an item that was just bought
        // and is now owned shows as sold out.
        setItemId(m_id);
        m_iapController.m_grantItemsVisual = false;
        m_iapController.PurchaseCompleted -= OnPurchaseComplete;
        m_iapController.PurchaseFailed -= OnPurchaseFailed;
        purchaseCompleteHandler(p_product);
    }

    private void OnPurchaseFailed(IAPProduct p_product)
    {
        m_iapController.m_grantItemsVisual = false;
        m_iapController.PurchaseCompleted -= OnPurchaseComplete;
        m_iapController.PurchaseFailed -= OnPurchaseFailed;
        purchaseFailureHandler(p_product);
    }

    /// <summary>
    /// Soul bags get their amount formatted with the current culture's group separators, for
    /// example 10000 becomes 10,000. Unknown or null ids give an empty string.
    /// </summary>
    public static string getLabelForItem(string p_id)
    {
        string label = string.Empty;
        if (p_id != null)
        {
            switch (p_id)
            {
                case "Teeny Soul Bag":
                    label = 3000.ToString("N0");
                    break;
                case "Small Soul Bag":
                    label = 5000.ToString("N0");
                    break;
                case "Medium Soul Bag":
                    label = 10000.ToString("N0");
                    break;
                case "Large Soul Bag":
                    label = 25000.ToString("N0");
                    break;
                case "Remove Ads":
                    label = "REMOVE ADS";
                    break;
                case "Soul Doubler":
                    label = "MULTIPLIER";
                    break;
                case "Launch Sale - Ads Free Pack":
                    label = "ADS PACK";
                    break;
                case "Ads Free Pack":
                    label = "ADS PACK";
                    break;
            }
        }
        return label;
    }
}
