using UnityEngine;

/// <summary>
/// The game's camera. shake knocks it off its rest position by a force in pixels that settles
/// within SHAKE_TIME; tremble jitters it by up to a number of pixels until stopTremble, or for a
/// given time before it settles.
/// </summary>
public class GameScreen : Controller
{
	public const float SHAKE_TIME = 0.5f;

	[SerializeField]
	protected Camera m_camera;

	private Vector3 m_restPosition;
	private float m_shakeForce;
	private float m_shakeTimer;
	private int m_trembleDisplacement;
	private float m_trembleTimer;

	public Camera cam
	{
		get { return m_camera; }
	}

	public override void initialize()
	{
		base.initialize();
		m_restPosition = m_camera.transform.localPosition;
	}

	public void shake(float p_force)
	{
		m_shakeForce = Mathf.Max(m_shakeForce * m_shakeTimer / SHAKE_TIME, p_force);
		m_shakeTimer = SHAKE_TIME;
	}

	/// <summary>With no time given, the tremble goes on until stopTremble.</summary>
	public void tremble(int p_maxPixelDisplacement, float p_timeUntilDecay = 0f)
	{
		m_trembleDisplacement = p_maxPixelDisplacement;
		m_trembleTimer = p_timeUntilDecay > 0f ? p_timeUntilDecay : float.PositiveInfinity;
	}

	public void stopTremble()
	{
		m_trembleDisplacement = 0;
	}

	void Update()
	{
		float pixels = 0f;
		if (m_shakeTimer > 0f)
		{
			m_shakeTimer -= Time.unscaledDeltaTime;
			pixels += m_shakeForce * Mathf.Max(m_shakeTimer, 0f) / SHAKE_TIME;
		}
		if (m_trembleDisplacement > 0)
		{
			m_trembleTimer -= Time.unscaledDeltaTime;
			if (m_trembleTimer <= 0f)
			{
				m_trembleDisplacement = 0;
			}
			pixels += m_trembleDisplacement;
		}

		// Whole pixels, so the pixel art stays on its grid.
		Vector2 offset = Random.insideUnitCircle * pixels;
		offset = new Vector2(Mathf.Round(offset.x), Mathf.Round(offset.y)) / m_viewController.pixelsPerUnit;
		m_camera.transform.localPosition = m_restPosition + (Vector3)offset;
	}
}
