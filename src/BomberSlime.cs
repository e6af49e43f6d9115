/*
 * Gives a slime the same deferred death. When bomber-death reaches frame 9, explode plays. The
 * explosion damager is live only from frame 33 until frame 35, and the slime is destroyed at frame
 * 38. Clearing m_callBaseDestroy leaves destruction to updateExploding instead of
 * EnemyEntity.OnDeath.
 */
using UnityEngine;

public class BomberSlime : Slime {

    public Damager m_explosionDamager;

    public BomberSlime() {
    }

	public override void initialize() {
		base.initialize();
        Utils.setActive(this.m_explosionDamager, false);
        m_callBaseDestroy = false;
        m_exploding = false;
    }
	
	public override void fadeOutAndDestroy() {
        m_exploding = false;
		base.fadeOutAndDestroy();
	}

    private bool m_exploding;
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
            // Checking that the damager is still off limits the screen shake to one per explosion
            // while frame 33 is showing.
            if (this.m_animator.CurrentFrame == 33 && !Utils.isActive(this.m_explosionDamager)) {
                this.m_effectsController.ScreenShake(2f);
                Utils.setActive(this.m_explosionDamager, true);
            }

            if (this.m_animator.CurrentFrame == 35) {
                Utils.setActive(this.m_explosionDamager, false);
            }

            if (this.m_animator.CurrentFrame == 38) {
                // Do destroy
                m_active = true;
                baseDestory(this.m_lastDamage, null);
            }
        }
    }
    
	/// Handles the entities death
    public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity) {
        base.OnDeath(p_damageInfo, p_entity);
        this.bomberDeath(p_damageInfo, p_entity);
        // Set last, so from the next update on the slime stops its normal movement and runs
        // updateExploding.
        m_exploding = true;
    }
}
