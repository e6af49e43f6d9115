/*
 * One tile in a login bonus calendar. setStatus styles the tile as claimed or unclaimed for a
 * given day number. setRewardState loads the reward data for a state's id, shows the matching
 * reward kind and keeps the data, which loginBonus exposes. The two calls are independent of each
 * other.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginBonusRewardItem : ViewComponent
{
    public Image m_rewardContainer;
    public Image m_dayContainer;
    public Image m_rewardIcon;
    public GameObject m_ectoplasmReward;
    public GameObject m_soulReward;
    public GameObject m_mysteryGift;
    public GameObject m_claimedBanner;
    public TMPro.TextMeshProUGUI m_dayLabel;
    public TMPro.TextMeshProUGUI m_ectoplasmLabel;
    public TMPro.TextMeshProUGUI m_soulLabel;
    public Sprite m_soulIconSprite;
    public Sprite m_ectoplasmIconSprite;
    public Sprite m_presentIconSprite;
    public Sprite m_rewardUncollectedContainerSprite;
    public Sprite m_rewardCollectedContainerSprite;
    public Sprite m_dayUncollectedContainerSprite;
    public Sprite m_dayCollectedContainerSprite;

    protected GameDataEditor.GDELoginBonusRewardData m_loginBonus;

    public GameDataEditor.GDELoginBonusRewardData loginBonus
    {
        get
        {
            return m_loginBonus;
        }
    }

    /// <summary>
    /// Collected tiles get the collected sprites, pink labels and the claimed banner; uncollected
    /// tiles get white labels and no banner, so a tile can be switched either way. For example,
    /// p_day 3 shows "Day 3".
    /// </summary>
    public void setStatus(bool p_collected, int p_day)
    {
        m_dayLabel.text = string.Format("Day {0}", p_day);
        if (p_collected)
        {
            m_rewardContainer.sprite = m_rewardCollectedContainerSprite;
            m_dayContainer.sprite = m_dayCollectedContainerSprite;
            m_dayLabel.color = ColorUtils.ToColor("#fd87b8");
            m_ectoplasmLabel.color = ColorUtils.ToColor("#fd87b8");
            m_soulLabel.color = ColorUtils.ToColor("#fd87b8");
            m_claimedBanner.gameObject.SetActive(true);
        }
        else
        {
            m_rewardContainer.sprite = m_rewardUncollectedContainerSprite;
            m_dayContainer.sprite = m_dayUncollectedContainerSprite;
            m_dayLabel.color = Color.white;
            m_ectoplasmLabel.color = Color.white;
            m_soulLabel.color = Color.white;
            m_claimedBanner.gameObject.SetActive(false);
        }
    }

    public void setRewardState(LoginBonusRewardState p_state)
    {
        // The reward data is built fresh from the state's id on every call.
        m_loginBonus = new GameDataEditor.GDELoginBonusRewardData(p_state.id);

        // All three reward groups are hidden first, so at most one is left showing.
        m_ectoplasmReward.SetActive(false);
        m_soulReward.SetActive(false);
        m_mysteryGift.SetActive(false);

        // A "HIGH" tier shows the mystery gift whatever the soul or ectoplasm amounts are;
        // otherwise souls win over ectoplasm. If nothing matches, every group stays hidden and the
        // icon keeps its previous sprite.
        if (m_loginBonus.tier.Equals("HIGH"))
        {
            m_mysteryGift.SetActive(true);
            m_rewardIcon.sprite = m_presentIconSprite;
        }
        else if(m_loginBonus.soulReward > 0)
        {
            m_soulReward.SetActive(true);
            // "N0" formats with group separators and no decimals; for example, 1500 becomes
            // "1,500" under an English culture.
            m_soulLabel.text = m_loginBonus.soulReward.ToString("N0");
            m_rewardIcon.sprite = m_soulIconSprite;
        }
        else if (m_loginBonus.ectoplasmReward > 0)
        {
            m_ectoplasmReward.SetActive(true);
            m_ectoplasmLabel.text = m_loginBonus.ectoplasmReward.ToString("N0");
            m_rewardIcon.sprite = m_ectoplasmIconSprite;
        }
    }
}
