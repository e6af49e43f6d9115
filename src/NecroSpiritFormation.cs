/*
 * Moves a group of child spirits as one block at a given speed and direction, and stops once the
 * block is fully below the screen. It measures its own height so a controller can space
 * formations, exposes the first spirit's animation frame for syncing, and passes pause on to every
 * spirit's animator.
 */
using UnityEngine;

public class NecroSpiritFormation : Entity
{
    private float m_height;

    private bool m_move;
    private float m_speed;
    private Vector2 m_direction;
    private NecroSpirit[] m_spirits;
    private float m_screenHeight;

    public bool moving
    {
        get
        {
            return m_move;
        }
    }

    public float height
    {
        get
        {
            return m_height;
        }
    }

    /// <summary>
    /// Reads only the first child spirit, so at least one must exist.
    /// </summary>
    public int currentAnimFrame
    {
        get
        {
            return m_spirits[0].animator.CurrentFrame;
        }
    }

    public int totalAnimFrames
    {
        get
        {
            return m_spirits[0].animator.CurrentFrameCount;
        }
    }

    public override void initialize()
    {
        base.initialize();

        m_move = false;
        m_spirits = GetComponentsInChildren<NecroSpirit>(true);

        float maxHeight = 0;

        for (int i = 0; i < m_spirits.Length; i++)
        {
            m_spirits[i].initialize();

            if (maxHeight < m_spirits[i].position.y)
            {
                maxHeight = m_spirits[i].position.y;
            }
        }

        m_screenHeight = m_viewController.screenHeight * 0.5f;
        // Height is the top spirit's y above the formation's own y, plus 0.5; a formation at y 5
        // with its top spirit at 6 gives 1.5.
        m_height = maxHeight - this.position.y + 0.5f;
    }

    public void startMove(float p_speed, Vector2 p_direction, int p_startAnimFrom)
    {
        m_move = true;
        m_speed = p_speed;
        m_direction = p_direction;

        for(int i = 0; i < m_spirits.Length; i++)
        {
            m_spirits[i].startMove(p_startAnimFrom);
        }
    }

    public override void update(float p_deltaTime)
    {
        if (m_move)
        {
            move(p_deltaTime);
        }
    }

    private void move(float p_deltaTime)
    {
        position += m_direction * m_speed * p_deltaTime;

        // Stops once the block is below the bottom edge by its own height; with a screen height of
        // 10 and a height of 1.5, that is below y = -6.5.
        if (position.y < -(m_screenHeight + m_height))
        {
            m_move = false;
        }
    }

    public void OnPause()
    {
        for (int i = 0; i < m_spirits.Length; i++)
        {
            m_spirits[i].animator.m_paused = true;
        }
    }

    public void OnUnPause()
    {
        for (int i = 0; i < m_spirits.Length; i++)
        {
            m_spirits[i].animator.m_paused = false;
        }
    }
}
