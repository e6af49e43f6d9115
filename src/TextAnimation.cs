using System.Text.RegularExpressions;
using UnityEngine;
using TMPro;

/// <summary>
/// Typewriter for a TextMesh Pro label: TypeText reveals the text one character at a time,
/// SetText shows it at once (or types it when asked). The text may carry the game's own
/// &lt;anim=...&gt; tags, which mark words that move; they are taken out before the label gets
/// the text, since TextMesh Pro does not know them.
/// </summary>
public class TextAnimation : MonoBehaviour
{
	/// <summary>
	/// Seconds between two characters when TypeText is given a negative delay.
	/// </summary>
	public const float DEFAULT_PRINT_DELAY = 0.03f;

	private static readonly Regex s_animTags = new Regex("</?anim(=[^>]*)?>");
	private static readonly Regex s_tags = new Regex("<[^>]*>");

	public TextMeshProUGUI m_textMeshPro;

	private bool m_typing;
	private float m_printDelay;
	private float m_timer;
	private int m_visibleCharacters;
	private int m_characterCount;

	/// <summary>
	/// True until every character of the text given to TypeText shows.
	/// </summary>
	public bool IsTyping
	{
		get { return m_typing; }
	}

	/// <summary>
	/// Types the text out; the first p_shownCharacters of it show at once.
	/// </summary>
	public void TypeText(string p_text, float p_printDelay = -1f, int p_shownCharacters = 0)
	{
		setContent(p_text);
		m_printDelay = p_printDelay >= 0f ? p_printDelay : DEFAULT_PRINT_DELAY;
		m_timer = 0f;
		m_visibleCharacters = Mathf.Min(p_shownCharacters, m_characterCount);
		m_typing = m_visibleCharacters < m_characterCount;
		m_textMeshPro.maxVisibleCharacters = m_visibleCharacters;
	}

	/// <summary>
	/// Shows the whole text at once, or types it out when p_typeOut is set.
	/// </summary>
	public void SetText(string p_text, bool p_typeOut = false)
	{
		if (p_typeOut)
		{
			TypeText(p_text);
			return;
		}

		setContent(p_text);
		m_typing = false;
		m_textMeshPro.maxVisibleCharacters = m_characterCount;
	}

	/// <summary>
	/// Stops typing and empties the label.
	/// </summary>
	public void cleanup()
	{
		SetText(string.Empty);
	}

	void Update()
	{
		if (!m_typing)
		{
			return;
		}

		m_timer += Time.deltaTime;
		while (m_visibleCharacters < m_characterCount && m_timer >= m_printDelay)
		{
			m_timer -= m_printDelay;
			m_visibleCharacters++;
		}

		m_textMeshPro.maxVisibleCharacters = m_visibleCharacters;
		m_typing = m_visibleCharacters < m_characterCount;
	}

	private void setContent(string p_text)
	{
		string text = s_animTags.Replace(p_text ?? "", "");
		m_textMeshPro.text = text;
		m_textMeshPro.ForceMeshUpdate();
		// Rich-text tags take no room on screen, so only the characters outside them count.
		m_characterCount = s_tags.Replace(text, "").Length;
	}
}
