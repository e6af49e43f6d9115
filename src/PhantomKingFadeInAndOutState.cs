using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The king fades out, comes back in another laser column on a floor the player is not on, puts
/// his aura back up and then attacks: columns and eye candy take turns.
/// </summary>
public class PhantomKingFadeInAndOutState : PhantomKingBossState
{
    public const float FADE_DURATION = 0.5f;

    /// <summary>
    /// The columns' x positions, the same as the lasers'.
    /// </summary>
    private readonly float[] m_columns = new float[] { 1.5f, 0f, -1.5f };

    private float m_timer;
    private bool m_fadingIn;
    private int m_attackCount;

    public PhantomKingFadeInAndOutState(BossEntity p_boss) : base(p_boss)
    {
    }

    public override void enter()
    {
        m_fadingIn = false;
        m_timer = FADE_DURATION;

        // Harmless while he is fading.
        m_king.damager.active = false;
        m_king.m_aura.gameObject.SetActive(false);
        m_king.m_eyes.gameObject.SetActive(false);
        m_king.fadeOut(FADE_DURATION);
    }

    public override void update(float p_delta)
    {
        m_timer -= p_delta;
        if (m_timer > 0f)
        {
            return;
        }

        if (!m_fadingIn)
        {
            m_fadingIn = true;
            m_timer = FADE_DURATION;

            m_king.position = getNextPosition();
            AudioController.Play("PhantomKing-Spawn");
            m_king.fadeIn(FADE_DURATION);
            m_king.m_eyes.gameObject.SetActive(true);
            m_king.animator.Play("idle");
            return;
        }

        m_king.damager.active = true;
        m_king.m_aura.gameObject.SetActive(true);
        m_king.m_aura.Play("idle");

        m_attackCount++;
        if (m_attackCount % 2 == 1)
        {
            m_king.changeState(PhantomKing.State.COLUMN_ATTACK);
        }
        else
        {
            m_king.changeState(PhantomKing.State.EYE_CANDY_ATTACK);
        }
    }

    /// <summary>
    /// A column other than the one he stands in, on any floor but the player's.
    /// </summary>
    private Vector2 getNextPosition()
    {
        List<float> columns = new List<float>();
        for (int i = 0; i < m_columns.Length; i++)
        {
            if (Mathf.Abs(m_columns[i] - m_king.position.x) > 0.5f)
            {
                columns.Add(m_columns[i]);
            }
        }

        List<int> floors = new List<int>();
        int playerFloor = m_gameController.player.getFloor();
        for (int i = 0; i < 4; i++)
        {
            if (i != playerFloor)
            {
                floors.Add(i);
            }
        }

        Room room = m_gameController.currentRoom;
        float x = columns[Random.Range(0, columns.Count)];
        float y = room.getFloorYPos(floors[Random.Range(0, floors.Count)]);
        return new Vector2(x, y);
    }
}
