/*
 * Turns a ghost's death into a delayed explosion. The first OnDeath runs the shared enemy death
 * effects and starts bomber-death. Until the explosion sprite reaches its fifth frame, update then
 * drives the animation chain instead of ghost movement, and only then is the enemy really
 * destroyed. m_exploding is the state shared by OnDeath, update and fadeOutAndDestroy.
 */
using UnityEngine;

public class BlastGhost : Ghost {
    public SpriteAnimation m_explosionAnimator;
    private bool m_exploding;
    public BlastGhost() {
    }

	public override void initialize() {
		base.initialize();
        Utils.setActive(this.m_animator, true);
        Utils.setActive(this.m_explosionAnimator, false);
        // Stops EnemyEntity.OnDeath from destroying at once, so updateExploding can finish the
        // animations first.
        m_callBaseDestroy = false;
        m_exploding = false;
    }
	
	public override void fadeOutAndDestroy() {
        m_exploding = false;
		base.fadeOutAndDestroy();
	}

	public override void update(float p_deltaTime) {
        if (m_exploding) {
            updateExploding();
        } else {
            base.update(p_deltaTime);
        }
	}

    private void updateExploding() {
        if (m_animator.currentAnimationName.Equals("bomber-death")) {
            if(m_animator.CurrentFrame == 9) {
                this.m_animator.Play("explode");
            }
        } else if (m_animator.currentAnimationName.Equals("explode")) {
            // The inactive check makes the sprite swap and screen shake happen once even if
            // several updates land on frame 32.
            if (this.m_animator.CurrentFrame == 32 && !Utils.isActive(this.m_explosionAnimator)) {
                this.m_effectsController.ScreenShake(2f);
                Utils.setActive(this.m_explosionAnimator, true);
                this.m_explosionAnimator.Play("explode");
                Utils.setActive(this.m_animator, false);
            }
        }

        if (Utils.isActive(this.m_explosionAnimator) && m_explosionAnimator.CurrentFrame == 5) {
            // Do destroy
            m_active = true;
            baseDestory(this.m_lastDamage, null);
        }
    }
    
	/// Handles the entities death
    public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity) {
        if (!m_exploding) {
            base.OnDeath(p_damageInfo, p_entity);
            this.bomberDeath(p_damageInfo, p_entity);
            m_exploding = true;
        }
    }
}
