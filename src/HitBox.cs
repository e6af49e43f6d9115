/*
 * Receiving end of a hit: while active, it forwards DamageInfo from a Damager to its entity's
 * Health after raising hitEvent.
 */
using System;
using UnityEngine;

public class HitBox : MonoBehaviour
{
	public string id;

    [EnumFlag]
    public Team team;

    public event Action<Entity> hitEvent = (Entity a) => {};

    public bool active = true;

    private Entity m_entity;
    public Entity entity { get { return m_entity; } }

    private Health m_health;

    public void initialize(Entity p_entity)
    {
        m_entity = p_entity;
        m_health = m_entity.health;

        if (m_health == null)
        {
            Debug.LogErrorFormat("No health on entity, {0}.", m_entity.name);
        }
    }

    public bool damage(DamageInfo p_info, Entity p_entity)
    {
        if (active)
        {
            // hitEvent fires before Health decides, so listeners hear of rejected hits too; an
            // inactive box raises nothing and returns false.
            hitEvent(p_entity);
            return m_health.damage(p_info, p_entity);
        }

        return false;
    }
}
