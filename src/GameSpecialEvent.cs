/*
 * Dims the current room while a special event runs and restores it on exit. Outside the haunted
 * and evil rooms, a black underlay fades in on enter and back out on exit. The same room check
 * guards both fades, so each fade-in has a matching fade-out.
 */
using DG.Tweening;
using UnityEngine;

public class GameSpecialEvent : CnCState
{
    public override void enter()
    {
        base.enter();
        
        //darken room
        NormalRoom room = m_gameController.currentRoom as NormalRoom;
        room.darkenRoom(false,false);

        Debug.LogFormat(m_gameController.gameState.currentRoom);
        // The haunted and evil rooms skip the underlay fade.
        if(!m_gameController.gameState.currentRoom.Equals(GameDataEditor.GDEItemKeys.Room_HauntedRoom)
        && !m_gameController.gameState.currentRoom.Equals(GameDataEditor.GDEItemKeys.Room_EvilRoom)){
            m_effectsController.BlendModeFadeUnderlay(Color.black, BlendModes.BlendMode.Normal, 0f, 0.25f, 1f);
        }        
    }

    public override void exit()
    {
        base.exit();

        NormalRoom room = m_gameController.currentRoom as NormalRoom;
        room.lightenRoom();

         if(!m_gameController.gameState.currentRoom.Equals(GameDataEditor.GDEItemKeys.Room_HauntedRoom)
        && !m_gameController.gameState.currentRoom.Equals(GameDataEditor.GDEItemKeys.Room_EvilRoom)){
             m_effectsController.BlendModeFadeUnderlay(Color.black, BlendModes.BlendMode.Normal, 0.25f, 0f, 0.5f);
         }
    }
}
