using System;
using EasyMobile;
using PlayFab;
using PlayFab.ClientModels;
using SimpleJSON;
using UnityEngine.Purchasing;
using GameDataEditor;
#if UNITY_ANDROID
#endif

public class IAPController : CnCController
{
    public bool purchasesEnabled;
    public bool m_grantItemsVisual;

    public event Action<IAPProduct> PurchaseCompleted = delegate { };
    public event Action<IAPProduct> PurchaseFailed = delegate { };

    public override void initialize()
    {
        base.initialize();
        m_grantItemsVisual = false;
        InAppPurchasing.PurchaseCompleted += OnPurchaseCompleted;
        InAppPurchasing.PurchaseFailed += OnPurchaseFailed;
    }

    private void OnPurchaseCompleted(IAPProduct p_product)
    {
        PlayerData t_playerData = m_dataController.playerData;
        // Verify receipt if one exists
        Product t_p = InAppPurchasing.GetProduct(p_product.Name);
        if (t_p != null && t_p.hasReceipt == true)
        {
            //check against playfab receipt verification
            JSONNode t_receipt = JSON.Parse(t_p.receipt);
            Kochava.Event t_flipEvent = new Kochava.Event(Kochava.EventType.Purchase);
            t_flipEvent.name = p_product.Name;
            t_flipEvent.price = (double)t_p.metadata.localizedPrice;

            JSONNode t_payload = JSON.Parse(t_receipt["Payload"].Value);
            t_flipEvent.setReceiptFromGooglePlayStore(t_payload["json"].Value, t_payload["signature"].Value);
            ValidateGooglePlayPurchaseRequest t_req = new ValidateGooglePlayPurchaseRequest()
            {
                CurrencyCode = t_p.metadata.isoCurrencyCode,
                PurchasePrice = (uint)decimal.ToUInt32(t_p.metadata.localizedPrice * 100),
                ReceiptJson = t_payload["json"].Value,
                Signature = t_payload["signature"].Value
            };
            PlayFabClientAPI.ValidateGooglePlayPurchase(t_req,
                 (x =>
                 {
                 }),
                 (x =>
                 {

                 })
                 );
            if (m_dataController.playerData != null)
            {
                t_flipEvent.userName = m_dataController.playerData.solvavanAccountData.username;
            }
            Kochava.Tracker.SendEvent(t_flipEvent);
        }
        // Unlock the appropriate content
        switch (p_product.Name)
        {
            case "Remove Ads":
                {
                    t_playerData.adsRemoved = true;
                    break;
                }
            case "Soul Doubler":
                {
                    t_playerData.soulDoublerObtained = true;
                    break;
                }
            case "Teeny Soul Bag":
                {
                    m_economyController.realMoneyPurchaseSouls(3000);
                    break;
                }
            case "Small Soul Bag":
                {
                    m_economyController.realMoneyPurchaseSouls(5000);
                    break;
                }
            case "Medium Soul Bag":
                {
                    m_economyController.realMoneyPurchaseSouls(10000);
                    break;
                }
            case "Large Soul Bag":
                {
                    m_economyController.realMoneyPurchaseSouls(25000);
                    break;
                }
            case "Ads Free Pack":
                {

                    t_playerData.adsRemoved = true;
                    if(m_grantItemsVisual == false)
                    {
                        CharmState t_charmState = t_playerData.charmData.getCharmState(GDEItemKeys.Charm_pupCharm);
                        t_charmState.purchased = true;
                        t_charmState.hidden = false;

                        FlashlightState t_flashlightState = t_playerData.getFlashlightState(GDEItemKeys.Flashlight_GorgersLamp);
                        t_flashlightState.purchased = true;
                        t_flashlightState.locked = false;
                    }
                    LaunchSaleData t_data = m_dataController.playerData.launchSaleData;
                    t_data.purchased = true;
                    t_data.disabled = true;
                    break;
                }
            case "Launch Sale - Ads Free Pack":
                {

                    t_playerData.adsRemoved = true;
                    if (m_grantItemsVisual == false)
                    {
                        CharmState t_charmState = t_playerData.charmData.getCharmState(GDEItemKeys.Charm_pupCharm);
                        t_charmState.purchased = true;
                        t_charmState.hidden = false;

                        FlashlightState t_flashlightState = t_playerData.getFlashlightState(GDEItemKeys.Flashlight_GorgersLamp);
                        t_flashlightState.purchased = true;
                        t_flashlightState.locked = false;
                    }
                    LaunchSaleData t_data = m_dataController.playerData.launchSaleData;
                    t_data.purchased = true;
                    t_data.disabled = true;
                    break;
                }
            case "Ghost Key":
                {
                    t_playerData.ghostGiftData.keyObtained = true;
                    break;
                }
            default:
                {
                    break;
                }
        }
        PurchaseCompleted(p_product);
    }

    private void OnPurchaseFailed(IAPProduct p_product)
    {
        PurchaseFailed(p_product);
    }

    private void OnDisable()
    {
        InAppPurchasing.PurchaseCompleted -= OnPurchaseCompleted;
        InAppPurchasing.PurchaseFailed -= OnPurchaseFailed;
    }
}
