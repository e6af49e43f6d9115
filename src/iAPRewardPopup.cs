/*
 * Shows a purchased store item, filling the name and description from the product looked up by
 * name.
 */
using System;
using GameDataEditor;
using UnityEngine;
using UnityEngine.UI;
using EasyMobile;
using TMPro;

public class iAPRewardPopup : ViewComponent
{
    public TextMeshProUGUI m_title;
    public Image m_icon;
    public TextMeshProUGUI m_nameLabel;
    public TextMeshProUGUI m_descriptionLabel; 

    [Header("Sprites")]
    public Sprite m_removeAdsIcon;

    public void setItem(string p_iapItem)
    {
        m_title.text = "NEW ITEM RECIEVED!";
        m_icon.sprite = getIAPIconSprite(p_iapItem);
        m_nameLabel.text = InAppPurchasing.GetIAPProductByName(p_iapItem).Name;
        m_descriptionLabel.text = InAppPurchasing.GetIAPProductByName(p_iapItem).Description;
    }

    /// <summary>
    /// Only the Remove Ads id has an icon; any other id returns null, which leaves the image
    /// without a sprite.
    /// </summary>
    public Sprite getIAPIconSprite(string p_iapReward)
    {
        if (p_iapReward.Equals("Remove Ads"))
        {
            return m_removeAdsIcon;
        }
        return null;
    }
}
