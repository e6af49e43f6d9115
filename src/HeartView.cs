/*
 * Shows one heart icon by picking a sprite from a list indexed by how full the heart is, with
 * index 0 as empty. HeartContainer initialises each new instance with its type and then calls
 * incrementHeart up to four times.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HeartView : MonoBehaviour
{
	public List<Sprite> normalHearts;
	public List<Sprite> armorHearts;

	[HideInInspector]
    public HeartType m_heartType;

    /// <summary>
    /// Fill level, which starts at 0 on a new instance; initialize does not reset it.
    /// </summary>
    private int heartIndex;

    private Image m_image;
    private RectTransform m_rect;
    /// <summary>
    /// Transform of the child Image, not of this object.
    /// </summary>
    public RectTransform rect 
    {
        get
        {
            return m_rect;
        }
    }

    public void initialize(HeartType p_type)
    {
        m_heartType = p_type;
        m_image = this.GetComponentInChildren<Image> ();
        m_rect = m_image.GetComponent<RectTransform> ();
        setAsEmptyHeart ();
    }

    public void setAsEmptyHeart()
    {
        if (m_heartType == HeartType.NORMAL)
        {
            m_image.sprite = normalHearts[0];
        }
        else if (m_heartType == HeartType.ARMOR)
        {
            m_image.sprite = armorHearts[0];
        }
    }

    public void incrementHeart()
    {
        // Each call moves to the next sprite, so four calls need a list with five entries.
        heartIndex += 1;

        if (m_heartType == HeartType.NORMAL)
        {
            m_image.sprite = normalHearts[heartIndex];
        }
        else if (m_heartType == HeartType.ARMOR)
        {
            m_image.sprite = armorHearts[heartIndex];
        }
    }
}
