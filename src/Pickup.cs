/*
 * Base class for touch-activated items. While active, a trigger hit from anything under a Player
 * calls OnPlayerContact, which does nothing unless a subclass overrides it.
 */
using UnityEngine;

public class Pickup : Entity
{
    public bool active = true;
    public override void triggerEnter(Collider2D p_other)
    {
        if (active)
        {
            Player p = p_other.transform.GetComponentInParent<Player>();
            if (p != null)
            {
                OnPlayerContact(p);
            }
        }
    }

    public virtual void OnPlayerContact(Player p_player) { }

}
