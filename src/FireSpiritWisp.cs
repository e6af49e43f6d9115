using UnityEngine;

/// <summary>
/// Projectile whose ability to hurt depends on its depth position.
/// </summary>
public class FireSpiritWisp : Projectile {

	private int m_originSortingOrder;

	/// Creates a new FireSpiritWisp object
    public FireSpiritWisp() {
    }

	/// Initializes the FireSpiritWisp
	public override void initialize() {
		base.initialize();
		animator.PlayWithCallBack("spawn",
			()=>{
				animator.Play("idle");
			}
		);
		// Captured after base setup so depth adjustments are always relative to the prefab's
		// order.
		m_originSortingOrder = m_renderer.sortingOrder;
	}

	/// Handles the entities on did damage logic
	public override void OnDidDamage(HitBox p_hitBox) {
		explode();
	}

	/// Updates the FireSpiritWisp
	public override void update(float p_deltaTime) {
		// Update the sorting order to the entities z position
		m_renderer.sortingOrder = m_originSortingOrder + Mathf.RoundToInt(transform.position.z + 1);

		// Determine if the bullet is able to hit the molli or not - also grey vs highlighted
		if(transform.position.z >= 0) {
			m_renderer.color = Color.white;
			m_damager.active = true;
		} else {
			m_renderer.color = Color.grey;
			m_damager.active = false;
		}
	}
	
	/// Stops the spirit bullet from doing damage
	private void explode() {
		m_damager.active = false;
	}
	
	// To be called from over-lord killing this on destroy
	public void explodeAndDestroy() {
		m_damager.active = false;
		animator.PlayWithCallBack("despawn",
			()=>{
				destroy();
			}
		);
	}
}
