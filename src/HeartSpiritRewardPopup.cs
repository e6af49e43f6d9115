/*
 * Shows a heart spirit gain but queues the amount in heartSpiritsToBeAdded rather than
 * heartSpirits, leaving the actual transfer to the container fill animation.
 */
using GameDataEditor;
using TMPro;

public class HeartSpiritRewardPopup : ViewComponent
{
    public TextMeshProUGUI m_heartSpiritTitle;
    public TextMeshProUGUI m_heartSpiritDescription;

    public void setHeartSpiritIncrease(int p_increase)
    {
        PlayerData playerData = m_dataController.playerData;
        playerData.heartData.heartSpiritsToBeAdded += p_increase;
        m_heartSpiritTitle.text = string.Format("+{0} HEART SPIRITS", p_increase);

        int maxValue = PlayerHeartData.HEART_PIECE_CONTAINER_LIMIT;
        // The preview is uncapped and ignores spirits already pending. If the limit were 10, with
        // 8 held and 3 gained, it reports 11 and shows the permanent-increase text.
        int newHeartValue = playerData.heartData.heartSpirits + p_increase;
        if (newHeartValue >= maxValue)
        {
            m_heartSpiritDescription.text = string.Format("You've collected <color=white>{0} Heart Spirits</color>! Your heart total will be <color=white>permenently increased!</color>", newHeartValue);
        }
        else
        {
            m_heartSpiritDescription.text = string.Format("You've collected <color=white>{0} of {1} Heart Spirits</color>! Collect <color=white>{2} more</color> to gain an extra heart.", newHeartValue, maxValue, maxValue - newHeartValue);
        }
    }
}
