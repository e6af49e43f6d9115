/*
 * Trigger-driven attacker that, on entering an object carrying a HitBox of an opposing team, hands
 * its DamageInfo to that HitBox. It reports accepted hits back to its owning Entity and can
 * request a hit-stop with screen shake. initialize must run first, because it sets active and
 * stores the owner; until then every trigger is ignored.
 */
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class Damager : MonoBehaviour
{
	public float screenShakeForce = 2f;

    public bool active;
    public bool hitPause;

    [EnumFlag]
    public Team team;

	public DamageInfo damageInfo;
	
	private Collider2D m_collider;
    public BoxCollider2D boxCollider
    {
        get
        {
            return (BoxCollider2D)m_collider;
        }
    }

	private Entity m_entity;

    public void initialize(Entity p_entity)
    {
        active = true;
        m_entity = p_entity;
        m_collider = GetComponent<Collider2D>();
    }

    private void OnTriggerEnter2D(Collider2D p_other)
    {
        if (!active)
        {
            return;
        }

        HitBox hitBox = p_other.transform.GetComponentInChildren<HitBox>();

        if (hitBox != null)
        {
            // A team mask holding both the PLAYER and ENEMY flags hits every HitBox; otherwise the
            // target's team must share no flag with this one.
            bool hitOwnTeam = ((int)team & (int)Team.PLAYER) > 0 && ((int)team & (int)Team.ENEMY) > 0;

            if (hitOwnTeam || (hitBox.team & team) == 0)
            {
                // OnDidDamage runs only when Health accepted the hit and an owner was set by
                // initialize.
                if (hitBox.damage(damageInfo, m_entity) && m_entity)
                {
                    m_entity.OnDidDamage(hitBox);
                }

                // The hit-stop runs for every team match, even when the HitBox or Health rejected
                // the damage.
                if (hitPause)
                {
                    ApplicationController ac = ApplicationController.Instance;
                    EffectsController ec = ac.getController<EffectsController>();
                    ec.HitStopWithScreenShake(0.003f, screenShakeForce);
                }
            }
        }
    }
}
