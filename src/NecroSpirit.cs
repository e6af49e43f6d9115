/*
 * Plays idle from a chosen frame, then resets the start frame to 0.
 */
using UnityEngine;

public class NecroSpirit : Entity
{
    public void startMove(int p_startAnimFrom)
    {
        m_animator.playFrom = p_startAnimFrom;
        m_animator.Play("idle");
        m_animator.playFrom = 0;
    }
}
