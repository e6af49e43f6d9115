using UnityEngine;
#pragma warning disable 219
#pragma warning disable 168

/// <summary>
/// Opens the IAP screen on enter, returns to flashlight select when its exit action fires, and
/// starts purchases through EasyMobile with the overlay shown.
/// </summary>
public class StoreState : CnCState
{
    private IAPScreen m_iapScreen;

    public override void enter()
    {
        m_iapScreen = m_viewController.open<IAPScreen>(ViewDefinition.IAP_SCREEN);
        m_iapScreen.exitButtonAction += OnExitButton;
    }

    public override void exit()
    {
    }

    private void OnExitButton()
    {
        // Unsubscribes before closing so the handler is not left attached to the screen.
        m_iapScreen.exitButtonAction -= OnExitButton;
        m_viewController.close(ViewDefinition.IAP_SCREEN);
        m_stateController.changeState(StateDefinition.FLASHLIGHT_SELECT);
    }

    public void OnPurchaseButtonPressed(string p_iap)
    {
        m_iapScreen.showOverlay();
        EasyMobile.InAppPurchasing.Purchase (p_iap);
    }
}
