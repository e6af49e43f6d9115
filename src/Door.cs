/*
 * Runs a door that the player opens with a Key follower. enable makes the door ready and lights
 * it. While it is ready, a grounded player carrying a "Key" follower who enters its trigger hands
 * the door to the key and to the game controller, which switches to the open-door game state. open
 * plays the unlock animation and marks the door open only when that animation finishes. disable
 * clears both flags.
 */
using DG.Tweening;
using UnityEngine;

public class Door : Entity
{
    public bool m_ready = false;
    public bool m_open = false;

    public GameObject m_light;
    public Transform m_playerTarget;
    public Transform m_keyHole;

    public void disable()
    {
        m_animator.Play("disable");
        m_light.SetActive(false);

        m_ready = false;
        m_open = false;
    }

    public void enable()
    {
        base.transform.DOPunchScale(Vector3.one * 0.25f, 1f);
        m_animator.Play("accessible");
        m_light.SetActive(true);

        m_ready = true;
    }

    public virtual void open()
    {
        // Clearing m_ready first stops triggerEnter from starting the sequence again during the
        // unlock.
        m_ready = false;
        m_animator.PlayWithCallBack("unlock", () => { m_open = true; });
    }

    public override void triggerEnter(Collider2D p_other)
    {
        if(m_ready)
        {
            Player p = p_other.transform.GetComponentInParent<Player>();
            if(p != null)
            {
                if(p.character.Grounded && p.containsFollower("Key"))
                {
                    IFollower fl = p.getFollower("Key");
                    Key k = fl.reference as Key;
                    k.doorReached(this);

                    m_gameController.setCurrentDoor(this);
                    m_stateController.changeState(StateDefinition.GAME_OPEN_DOOR);
                }
            }
        }
    }

    /// <summary>
    /// Doors neither create nor update a shadow.
    /// </summary>
    protected override void createShadow() { }
    public override void updateShadow(float p_deltaTime) { }
}
