/*
 * Shows one treasure's icon as a clickable button and reports each click through selectAction,
 * passing itself so a listener can read Key.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GameDataEditor;

public class UITreasureDisplay : MonoBehaviour
{
    [SerializeField]
    private Image treasureIcon;

    private string m_treasureKey;

    /// <summary>
    /// Starts with an empty handler, so invoking it never finds null.
    /// </summary>
    public event System.Action<UITreasureDisplay> selectAction = delegate { };

    public string Key { get { return m_treasureKey; } }

    public void init(string treasureKey)
    {
        var button = this.GetComponent<Button>();
        button.onClick.AddListener(OnSelected);

        m_treasureKey = treasureKey;
        var data = new GDETreasureData(m_treasureKey);

        this.treasureIcon.sprite = data.icon.ToSprite();
        this.treasureIcon.enabled = true;
    }

    public void OnSelected()
    {
        this.selectAction(this);
    }
}
