/*
 * Shows a soul gain such as "+250 SOULS" and credits that amount through the economy controller.
 */
using UnityEngine;

public class SoulRewardPopup : ViewComponent
{
    public TMPro.TextMeshProUGUI m_soulTitleLabel;

    public void setSoulIncrease(int p_increase)
    {
        m_soulTitleLabel.text = string.Format("+{0} SOULS", p_increase);

        //Give the actual souls
        m_economyController.giveSoulCurrency(p_increase, "null");
    }
}
