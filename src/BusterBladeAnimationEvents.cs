/*
 * Keeps a weapon sprite in step with the player's sprite animation while no slash is in progress,
 * and passes slash animation events on to the blade object. initialize must run first; until it
 * does, Update returns at once.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using System;

public class BusterBladeAnimationEvents : MonoBehaviour
{
    public SpriteRenderer m_renderer;
    public Animator m_animator;
    public List<Sprite> m_busterBladeRunSprites;

    private SpriteAnimation m_playerAnimator;
    private BusterBlade9001 m_busterBlade;

    public void initialize(SpriteAnimation p_playerAnim, BusterBlade9001 p_busterBlade)
    {
        m_playerAnimator = p_playerAnim;
        m_busterBlade = p_busterBlade;
    }

    public void Update()
    {
        if(m_busterBlade == null)
        {
            return;
        }

        if (!m_busterBlade.slashing)
        {
            // The run sprite list is indexed by the player's current frame, so it needs at least
            // as many entries as the run animation has frames.
            if(m_playerAnimator.currentAnimationName.Equals(m_busterBlade.runAnimation))
            {
                m_renderer.sprite = m_busterBladeRunSprites[m_playerAnimator.CurrentFrame];
            }
            else if (m_playerAnimator.currentAnimationName.Equals ("idle-wall"))
            {
				m_animator.enabled = true;
				AnimatorStateInfo state = m_animator.GetCurrentAnimatorStateInfo(0);
				// Only a running animator state is switched back to idle; any other state keeps
				// playing.
				if (!state.IsName("idle") && state.IsName("run"))
				{
					m_animator.Play("idle");
				}
			}
			else if (m_playerAnimator.currentAnimationName.Equals("idle"))
			{
				m_animator.enabled = true;
				AnimatorStateInfo state = m_animator.GetCurrentAnimatorStateInfo(0);
				if (!state.IsName("idle") && state.IsName("run"))
				{
					m_animator.Play("idle");
				}
			}
		}
    }

    public void OnSpawnSlashEffect()
    {
        m_busterBlade.spawnSlashEffect();
    }

    public void OnSlashEnd()
    {
        m_busterBlade.slashEnd();
    }
}
