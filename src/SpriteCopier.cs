using UnityEngine;

/// <summary>
/// Shows the sprite of another renderer on its own renderer every frame, for overlays that must
/// follow an animated sprite (a tinted copy of the player, for example).
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class SpriteCopier : MonoBehaviour
{
	public SpriteRenderer m_rendererToCopy;

	private SpriteRenderer m_spriteRenderer;

	public SpriteRenderer spriteRenderer
	{
		get
		{
			if (m_spriteRenderer == null)
			{
				m_spriteRenderer = GetComponent<SpriteRenderer>();
			}
			return m_spriteRenderer;
		}
	}

	void LateUpdate()
	{
		// Copied after the animators have run, so the copy shows this frame's sprite.
		if (m_rendererToCopy == null)
		{
			return;
		}

		spriteRenderer.sprite = m_rendererToCopy.sprite;
		spriteRenderer.flipX = m_rendererToCopy.flipX;
		spriteRenderer.flipY = m_rendererToCopy.flipY;
	}
}
