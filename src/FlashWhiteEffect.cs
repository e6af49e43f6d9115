using UnityEngine;

/// <summary>
/// Flashes a sprite white for a moment. The sprite's material takes the flash amount (1 fully
/// white, 0 as drawn), which falls back to 0 over m_duration.
/// </summary>
public class FlashWhiteEffect : MonoBehaviour
{
	public const string FLASH_AMOUNT = "_FlashAmount";

	public SpriteRenderer m_renderer;
	public float m_duration = 0.1f;

	private float m_timer;

	public void flash()
	{
		m_timer = m_duration;
		m_renderer.material.SetFloat(FLASH_AMOUNT, 1f);
	}

	void Update()
	{
		if (m_timer <= 0f)
		{
			return;
		}

		m_timer -= Time.deltaTime;
		m_renderer.material.SetFloat(FLASH_AMOUNT, m_timer > 0f ? m_timer / m_duration : 0f);
	}
}
