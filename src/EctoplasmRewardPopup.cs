/*
 * Shows an ectoplasm gain and adds the amount directly to the player's total, so each call credits
 * it again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class EctoplasmRewardPopup : ViewComponent
{
	public TextMeshProUGUI ectplasmTitleLabel;

	public void setEctoplasmIncrease(int p_increase)
    {
    	ectplasmTitleLabel.text = string.Format("+{0} ECTOPLASM", p_increase);
        PlayerData playerData = m_dataController.playerData;
        playerData.ectoplasm += p_increase;
    }
}
