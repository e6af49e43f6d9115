/*
 * Poison tile effect that harms only after its spawn animation and then vanishes, either on
 * dealing damage or after a set time.
 */
using UnityEngine;

public class PoisonGloop : TileEffect {
	bool m_updateDissipate;
	float m_dissipateTimer;

	public float m_dissipateTime = 3f;

	public override void initialize () {
		base.initialize ();

		m_damager.active = false;
	}

	public override void place (Vector2 p_direciton) {
		base.place (p_direciton);

		m_updateDissipate = true;
		m_animator.PlayWithCallBack ("spawn", turnOnCollisions);
		m_dissipateTimer = 0f;
	}

	public override void update (float p_deltaTime) {
		if (m_updateDissipate) {
			m_dissipateTimer += p_deltaTime;
			// Requiring an active damager stops it from exploding before spawn finishes. The timer
			// counts from place, so with the default 3 s a longer spawn explodes on the first
			// update after damage turns on.
			if (m_dissipateTimer >= m_dissipateTime && m_damager.active) {
				explode ();
			} 
		}
	}

	public virtual void turnOnCollisions() {
		m_animator.Play ("idle");
		m_damager.active = true;
	}

	public virtual void explode () {
		m_updateDissipate = false;
		m_damager.active = false;

		m_animator.PlayWithCallBack ("dissipate", destroy);
	}

	public override void OnDidDamage (HitBox p_hitBox) {
		base.OnDidDamage (p_hitBox);

		explode ();
	}

}
