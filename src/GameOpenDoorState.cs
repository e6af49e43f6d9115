/*
 * Unlocks the current room's door. enter freezes the player in idle and takes the key follower,
 * and each update slides the key toward the keyhole at 3 units per second. Within 0.01 units the
 * key is destroyed, the door opens and the state moves to GAME_EXIT_ROOM, which waits on that
 * door.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOpenDoorState : CnCState
{
    private float m_moveSpeed;
    private Door m_currentDoor;
    private Key m_currentKey;
    public override void enter()
    {
        GameController gameController = m_controller.getController<GameController>();
        Player player = gameController.player;
        player.forceAnimation = true;
        player.animator.Play("idle");

        // The cast requires the current room to be a NormalRoom.
        NormalRoom room = (NormalRoom)gameController.currentRoom;
        m_currentDoor = room.door;
      
         IFollower key = player.getFollower("Key");
        m_currentKey = key.reference as Key;

        m_moveSpeed = 3f;
    }

    public override void update(float p_delta)
    {
        // If either the key or the door is missing or destroyed, update does nothing.
        if (m_currentKey && m_currentDoor)
        {
            // MoveTowards never overshoots; at 60 frames per second each step is 0.05 units until
            // it lands on the keyhole.
            m_currentKey.position = Vector2.MoveTowards(m_currentKey.position, m_currentDoor.m_keyHole.position, m_moveSpeed * p_delta);
            if (Vector2.Distance(m_currentKey.position, m_currentDoor.m_keyHole.position) < 0.01f)
            {
                GameController gameController = m_controller.getController<GameController>();
                Player player = gameController.player;
                player.forceAnimation = false;
                AudioController.Play("Door-UnlockSeq");
                m_currentKey.destroy();
                m_currentDoor.open();
                m_stateController.changeState(StateDefinition.GAME_EXIT_ROOM);                
            }
        }
    }
}
