/*
 * Shows the player's current level and XP progress toward the next level, on a slider and a label,
 * read once from player data in initialize.
 */
using GameDataEditor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ExperienceBarMain : ViewComponent
{
    public const float MAX_TIME_SHOW_POPUP = 5f;
    
    public Slider m_experienceBar;
    public TextMeshProUGUI m_levelLabel;
    public TextMeshProUGUI m_nextLevelExperiencePoints;

    private bool m_isShowingPopup;
    private float m_popupShowTimer;
    
    public override void initialize()
    {
        base.initialize();

        PlayerData playerData = m_dataController.playerData;
        
        int maxXpForPlayerLevel = playerData.levelData.getXpNeededForLevel(playerData.levelData.level);
        
        m_experienceBar.minValue = 0;
        m_experienceBar.maxValue = maxXpForPlayerLevel;
        m_experienceBar.value = playerData.levelData.xp;

        m_levelLabel.text = playerData.levelData.level.ToString();
        // For 120 xp of 300 needed the label reads "120/300", with the "/300" part drawn in the
        // tag's color.
        m_nextLevelExperiencePoints.text = string.Format("{0}<color=#fd87b8>/{1}</color>",
            playerData.levelData.xp, maxXpForPlayerLevel);
    }
}
