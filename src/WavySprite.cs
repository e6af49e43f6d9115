using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A texture drawn through a wave shader: the RawImage on the same object shows the texture in the
/// tint, and its material gets the wave's force and speed (0 and 0 draw it still).
/// </summary>
[RequireComponent(typeof(RawImage))]
public class WavySprite : MonoBehaviour
{
	public const string WAVE_FORCE = "_WaveForce";
	public const string WAVE_SPEED = "_WaveSpeed";

	private RawImage m_image;

	private RawImage image
	{
		get
		{
			if (m_image == null)
			{
				m_image = GetComponent<RawImage>();
			}
			return m_image;
		}
	}

	public Texture2D texture
	{
		get { return image.texture as Texture2D; }
		set { image.texture = value; }
	}

	public Color tint
	{
		get { return image.color; }
		set { image.color = value; }
	}

	public float waveForce
	{
		get { return image.material.GetFloat(WAVE_FORCE); }
		set { image.material.SetFloat(WAVE_FORCE, value); }
	}

	public float waveSpeed
	{
		get { return image.material.GetFloat(WAVE_SPEED); }
		set { image.material.SetFloat(WAVE_SPEED, value); }
	}
}
