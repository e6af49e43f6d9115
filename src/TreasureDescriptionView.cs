/*
 * Shows one treasure's icon, name, description and type-specific frame, and offers a button to
 * take it. setTreasure shows only the button that matches the type: "CANDY" gets the candy button
 * and art, and "CURSE" gets the curse button. Any other type hides both buttons but still uses the
 * curse art. Pressing either button hides both and raises treasureTakePressedAction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class TreasureDescriptionView : MonoBehaviour
{
    public Image m_icon;
    public TextMeshProUGUI m_nameLabel;
    public TextMeshProUGUI m_descriptionLabel;

    public Image m_container;
    public Image m_decoration;

    public Button m_treasureTakeButtonCandies;
    public Button m_treasureTakeButtonCurses;

    public Sprite m_candyContainerSprite;
    public Sprite m_curseContainerSprite;

    public Sprite m_candyDecoration;
    public Sprite m_curseDecoration;

    private GameDataEditor.GDETreasureData m_treasureData;

    public System.Action treasureTakePressedAction = delegate { };

    public GameDataEditor.GDETreasureData treasureData
    {
        get { return m_treasureData; }
    }

    /// <summary>
    /// The listeners are added in Start, so clicks are handled only after Start has run. Both
    /// buttons share one handler.
    /// </summary>
    public void Start()
    {
        m_treasureTakeButtonCandies.onClick.AddListener(OnTreasureTake);
        m_treasureTakeButtonCurses.onClick.AddListener(OnTreasureTake);
    }

    public void setTreasure(GameDataEditor.GDETreasureData p_treasureData)
    {
        m_treasureData = p_treasureData;

        Utils.setActive(m_treasureTakeButtonCandies, m_treasureData.treasureType == "CANDY");
        Utils.setActive(m_treasureTakeButtonCurses, m_treasureData.treasureType == "CURSE");

        m_icon.sprite = Utils.ToSprite(m_treasureData.icon);

        m_nameLabel.text = m_treasureData.name.ToUpper();
        m_descriptionLabel.text = m_treasureData.description;

        // Only an exact "CANDY" match picks the candy sprites; every other value falls through to
        // the curse sprites.
        m_container.sprite = m_treasureData.treasureType == "CANDY" ? m_candyContainerSprite : m_curseContainerSprite;
        m_decoration.sprite = m_treasureData.treasureType == "CANDY" ? m_candyDecoration : m_curseDecoration;
    }

    private void OnTreasureTake()
    {
        // Both buttons are hidden so the treasure cannot be taken twice from this view.
        Utils.setActive(m_treasureTakeButtonCandies, false);
        Utils.setActive(m_treasureTakeButtonCurses, false);

        treasureTakePressedAction();
    }
}
