/*
 * State in which Olly plays the cower animation once through, arming its damager only on certain
 * frames. It then returns to MOVE_TO_COWER, which picks a new spot.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class OllyCowerState : OllyState
{
	private float m_exitTime;

    public OllyCowerState(Familiar p_familiar) : base(p_familiar)
    {
    }

    public override void enter()
    {
		base.enter();
		
		//setup for faceing right direction
		m_olly.scaleX = m_olly.position.x < 0f ? 1 : -1;

		m_olly.animator.Play("cower");
		// Read after Play so it measures the cower clip.
		m_exitTime = m_olly.animator.GetCurrentAnimationLength();
    }

	public override void update(float p_delta)
	{
		if (m_olly.animator.currentAnimationName.Equals("cower"))
        {
            // Damage frames are 5, 8 through 29, and 31; the damager is only toggled when its
            // state differs from the wanted one.
            bool onDamageFrame = m_olly.animator.CurrentFrame == 5
                || (m_olly.animator.CurrentFrame > 7 && m_olly.animator.CurrentFrame < 30)
                || m_olly.animator.CurrentFrame == 31;
            if (onDamageFrame && !m_olly.damager.isActive())
            {
                m_olly.damager.setActive(true);
            }
            else if (!onDamageFrame && m_olly.damager.isActive())
            {
                m_olly.damager.setActive(false);
            }
        }

        m_exitTime -= p_delta;
		if (m_exitTime <= 0f)
		{
			m_olly.changeState(OllyFamiliar.State.MOVE_TO_COWER);
		}
	}
}
