/*
 * Replaces the door setup with nothing, so the door stays as authored until spawnDoor activates
 * it, marks it open, registers it with the game controller and chains the spawn, open and
 * idle-loop animations through callbacks.
 */
using DG.Tweening;
using UnityEngine;

public class PhantomKingRoom : NormalRoom {
    public GameObject m_darkOverlay;
    public GameObject m_semiDarkOverlay;

    protected override void setupDoor()
    {
        
    }

    public void spawnDoor()
    {
        m_door.gameObject.SetActive(true);
        m_door.initialize();
        m_door.m_light.SetActive(true);
        m_door.m_open = true;
        m_door.animator.PlayWithCallBack("spawn", OnDoorSpawn);
        m_gameController.setCurrentDoor(m_door);
    }
    
    private void OnDoorSpawn()
    {
        m_door.animator.PlayWithCallBack("open", OnDoorOpen);
    }

    private void OnDoorOpen()
    {
        m_door.animator.Play("idle-loop");
    }
}
