/*
 * Shows the charm points gained and adds them directly to the player's charm point total in the
 * same call.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CpRewardPopup : ViewComponent 
{
    public TextMeshProUGUI m_cpTitleLabel;

    public void setCpIncrease(int p_increase)
    {
        m_cpTitleLabel.text = string.Format("+{0} CHARM POINTS", p_increase);
        PlayerData playerData = m_dataController.playerData;
        playerData.charmData.cp += p_increase;
    }
}
