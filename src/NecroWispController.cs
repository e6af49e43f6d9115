/*
 * While active, drops a necro wisp every three seconds from y = 10 above a randomly chosen floor
 * tile and sends it to that tile at speed 3.
 */
using System.Collections.Generic;
using UnityEngine;

public class NecroWispController : Entity
{
    public const float SPAWN_DELAY = 3f;
    public const float SPEED = 3f;

    private float m_spawnTimer;
    private List<FloorSegmentEntity> m_floorTiles;

    public override void initialize()
    {
        base.initialize();

        // Because the timer starts at the full delay, the first wisp appears 3 seconds after
        // initialization, not at once.
        m_spawnTimer = SPAWN_DELAY;

        // The current room's floor segments are collected once, so segments added later are never
        // picked.
        m_floorTiles = new List<FloorSegmentEntity>();
        for (int i = 0; i < m_gameController.currentRoom.m_floors.Count; i++)
        {
            for (int l_floorIndex = 0; l_floorIndex < m_gameController.currentRoom.m_floors[i].floors.Length; l_floorIndex++)
            {
                m_floorTiles.Add(m_gameController.currentRoom.m_floors[i].floors[l_floorIndex]);
            }
        }
    }

    public override void update(float p_deltaTime)
    {
        if (!m_active)
        {
            return;
        }

        base.update(p_deltaTime);

        m_spawnTimer -= p_deltaTime;

        if (m_spawnTimer <= 0f)
        {
            // Resets to the full delay rather than carrying over the overshoot, so the spacing
            // stretches slightly with frame time.
            m_spawnTimer = SPAWN_DELAY;
            spawnNecroWisp();
        }
    }

    private void spawnNecroWisp()
    {
        FloorSegmentEntity l_floorSegment = m_floorTiles[UnityEngine.Random.Range(0, m_floorTiles.Count)];

        NecroWisp l_necroWisp = m_gameController.currentRoom.spawnEntity<NecroWisp>("necroWisp", true);
        l_necroWisp.position = new Vector2(l_floorSegment.position.x, 10f);
        l_necroWisp.setTarget(SPEED, l_floorSegment);
    }
}
