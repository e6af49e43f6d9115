/*
 * Final state for Olly: with the damager off and the default layer restored, it runs horizontally
 * to a point four units past x = 0 on the opposite side and destroys itself there.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OllyDespawnState : OllyState
{
    public const float OUTSIDE_X = 4f;

	public OllyDespawnState(Familiar p_familiar) : base(p_familiar)
    {
    }

	private Vector2 m_targetDespawnPoint;

    private bool m_destroyed;

    public override void enter()
    {
        base.enter();
        m_destroyed = false;
        m_olly.damager.setActive(false);
        m_olly.setToDefaultLayer();
		m_olly.maskInteraction = SpriteMaskInteraction.VisibleOutsideMask;
        m_olly.animator.Play("run");

        // Starting at x = -1 gives a target of (4, y); starting at x = 2 gives (-4, y).
        float destX = m_olly.position.x < 0f ? OllyDespawnState.OUTSIDE_X : -OllyDespawnState.OUTSIDE_X;
        m_targetDespawnPoint = new Vector2(destX, m_olly.position.y);
    }

    public override void update(float p_delta)
    {
        base.update(p_delta);

        // Set once destroy has been called, so later updates neither move nor destroy again.
        if (m_destroyed)
        {
            return;
        }

        m_olly.scaleX = m_olly.position.x > m_targetDespawnPoint.x ? -1 : 1;
        m_olly.position = Vector2.MoveTowards(m_olly.position, m_targetDespawnPoint, m_olly.m_speed * p_delta);

        if (Vector2.Distance(m_olly.position, m_targetDespawnPoint) < .01f)
        {
            m_destroyed = true;
            m_olly.destroy();
        }
    }
}
