/*
 * Each frame copies the assigned renderer's current sprite onto this object's SpriteMask, so the
 * mask follows it.
 */
using UnityEngine;

public class SpriteMaskAnimationCopier : MonoBehaviour
{
	public SpriteRenderer m_renderer;
	protected SpriteMask m_spriteMask;

	void Awake()
	{
		m_spriteMask = GetComponent<SpriteMask>();
	}

	void Update()
	{
		m_spriteMask.sprite = m_renderer.sprite;
	}
}
