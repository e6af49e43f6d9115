using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A UI label drawn with a UISpriteFont: one Image child for each character, left to right.
/// </summary>
public class UISpriteText : MonoBehaviour
{
	public UISpriteFont m_font;
	public float m_spacing = 0f;

	private string m_text = "";
	private readonly List<Image> m_characters = new List<Image>();

	public string text
	{
		get { return m_text; }
		set
		{
			m_text = value ?? "";
			refresh();
		}
	}

	public void setFont(UISpriteFont p_font)
	{
		m_font = p_font;
		refresh();
	}

	/// <summary>
	/// Lays the characters out again, reusing the Images of the last layout.
	/// </summary>
	private void refresh()
	{
		float x = 0f;
		for (int i = 0; i < m_text.Length; i++)
		{
			if (i >= m_characters.Count)
			{
				GameObject character = new GameObject("Character" + i);
				character.transform.SetParent(transform, false);
				m_characters.Add(character.AddComponent<Image>());
			}

			Image image = m_characters[i];
			image.gameObject.SetActive(true);
			image.sprite = m_font != null ? m_font.GetSprite(m_text[i].ToString()) : null;
			image.SetNativeSize();
			image.rectTransform.anchoredPosition = new Vector2(x, 0f);
			x += image.rectTransform.sizeDelta.x + m_spacing;
		}

		for (int i = m_text.Length; i < m_characters.Count; i++)
		{
			m_characters[i].gameObject.SetActive(false);
		}
	}
}
