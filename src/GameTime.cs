/*
 * Keeps a pausable, scalable game clock. Each Unity frame while not paused, Update adds the scaled
 * frame time to the running total and counts the frame. The static properties read and set the
 * fields of the shared singleton.
 */
using UnityEngine;

public class GameTime : Singleton<GameTime>
{
	private float m_delta;
	private float m_time;
	private bool m_paused;
	private int m_frameCount;
	private float m_timeScale = 1.0f;

	public static float delta
	{
		get { return Singleton<GameTime>.Instance.m_delta; }
	}

	public static float time
	{
		get { return Singleton<GameTime>.Instance.m_time; }
	}

	public static bool paused
	{
		get { return Singleton<GameTime>.Instance.m_paused; }
		set { Singleton<GameTime>.Instance.m_paused = value; }
	}

	public static float timeScale
	{
		get { return Singleton<GameTime>.Instance.m_timeScale; }
		set { Singleton<GameTime>.Instance.m_timeScale = value; }
	}

	public static int frameCount
	{
		get { return Singleton<GameTime>.Instance.m_frameCount; }
	}

	void Update()
	{
		if (paused == false)
		{
			m_time += Time.deltaTime * timeScale;
			// With Time.deltaTime 0.02 and timeScale 0.5, both time and delta advance by 0.01 for
			// this frame.
			m_delta = Time.deltaTime * timeScale;
			m_frameCount++;
		}
	}
}
