/*
 * Runs a key pickup that also acts as a follower with the id "Key". jumpToPosition arcs the key to
 * a fixed point and blocks pickup until it lands. Touching it after that adds it to the player's
 * followers. Once a Door calls doorReached, hasFollowObjectiveBeenReached returns true and the key
 * can no longer be picked up again.
 */
using UnityEngine;
using System;
using DG.Tweening;

public class Key : Pickup, IFollower
{
    private bool m_spawning = false;
    private bool m_moveToDoor = false;

    public string id
    {
        get { return "Key"; }
    }

    public UnityEngine.Object reference
    {
        get { return this; }
    }

    public Vector2 pos
    {
        get { return position; }
        set { position = value; }
    }

    public override void initialize()
    {
        base.initialize();

        m_animator.Play("idle");
    }

    public void jumpToPosition(float p_duration)
    {
        m_spawning = true;
        m_moveToDoor = false;

        // Jumps to (0, -2.3) with a jump power of 3 and one jump. m_spawning stays true until the
        // tween completes.
        base.transform.DOJump(new Vector2(0, -2.3f), 3, 1, p_duration).OnComplete(() => 
        {
            m_spawning = false;
        });
    }

    public override void OnPlayerContact(Player p_player)
    {
        // Pickup is refused during the spawn jump, after the door has been reached, and when the
        // player already has this key.
        if(!m_spawning && !m_moveToDoor && !p_player.containsFollower(this))
        {
            AudioController.Play("Key_Pickup");
            p_player.addFollower(this);
        }
    }

    public void doorReached(Door p_door)
    {
        m_moveToDoor = true;
    }

    public void followObjectiveReached()
    {
    }

    public bool hasFollowObjectiveBeenReached()
    {
        return m_moveToDoor;
    }
}
