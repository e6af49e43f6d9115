using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A bitmap font: one sprite for each character of m_characters, in the same order.
/// </summary>
public class UISpriteFont : ScriptableObject
{
	public string m_characters = "";
	public List<Sprite> m_sprites = new List<Sprite>();

	/// <summary>
	/// The sprite of the first character of p_character; null for a character the font lacks.
	/// </summary>
	public Sprite GetSprite(string p_character)
	{
		if (string.IsNullOrEmpty(p_character))
		{
			return null;
		}

		int index = m_characters.IndexOf(p_character[0]);
		return index >= 0 && index < m_sprites.Count ? m_sprites[index] : null;
	}
}
