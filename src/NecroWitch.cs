/*
 * Runs the Necro Witch boss as a state machine with eight states and supplies positions for its
 * states: floor-snapped spawn points, the spawn point furthest from the player, random floor
 * points and random distinct conjure points. Conjured entities are tracked in two lists.
 * m_conjuredEntities holds those still alive, because each one is removed on its preDestroyed
 * event. m_allConjuredSkeletons keeps every entity ever conjured, without duplicates. Pause,
 * unpause and death walk the full history list: active entities are paused or killed, and inactive
 * ones whose GameObject is still active are destroyed. Event hooks are added in initialize and
 * removed in destroy.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class NecroWitch : BossEntity
{
    public enum State
    {
        INTRO,
        TELEPORT_OUT,
        CONJURING_UNDEAD_SPIRITS,
        CONJURING_RAIN,
        CONTROLLING_UNDEAD,
        VULNERABLE,
        DAMAGED,
        DEATH
    }

    public string m_necroWispKey;
    public SpriteAnimation m_darkAura;
    public List<Vector2> m_spawnPoints;
    [Space]
    public List<Transform> m_conjureSpawnPoints;
    public List<Vector2> m_conjurePoints;

    /// <summary>
    /// Only entities still alive; OnDestroyedConjuredEntity removes each one when it is destroyed.
    /// </summary>
    [HideInInspector] public List<Entity> m_conjuredEntities;
    /// <summary>
    /// Every entity conjured so far, each added once and never removed here.
    /// </summary>
    private List<Entity> m_allConjuredSkeletons;

    public Vector2 getSpawnPoint(int p_index)
    {
        Room r = m_gameController.currentRoom;
        // p_index must be a valid index into m_spawnPoints.
        Vector2 spawnPoint = m_spawnPoints[p_index];

        // The stored y is used only to pick a floor, and the result takes that floor's y from the
        // room while keeping the stored x.
        int floor = r.getCurrentFloor(spawnPoint.y);
        float yPos = r.getFloorYPos(floor);

        return new Vector2(spawnPoint.x, yPos);
    }

    public override void initialize()
    {
        base.initialize();

        m_gameHud.pauseAction += OnPause;
        m_gameHud.unpauseAction += OnUnPause;
        m_player.playerDeath += OnPause;
        m_player.playerRevive += OnUnPause;

        m_conjuredEntities = new List<Entity>();
        m_allConjuredSkeletons = new List<Entity>();

        m_states.Add(State.INTRO, new NecroWitchIntroState(this));
        m_states.Add(State.TELEPORT_OUT, new NecroWitchTeleportOutState(this));
        m_states.Add(State.CONJURING_UNDEAD_SPIRITS, new NecroWitchConjuringUndeadSpiritsState(this));
        m_states.Add(State.CONJURING_RAIN, new NecroWitchConjuringRainState(this));
        m_states.Add(State.CONTROLLING_UNDEAD, new NecroWitchControllingUndeadState(this));
        m_states.Add(State.VULNERABLE, new NecroWitchVulnerableState(this));
        m_states.Add(State.DAMAGED, new NecroWitchDamagedState(this));
        m_states.Add(State.DEATH, new NecroWitchDeathState(this));
        changeState(State.INTRO);
    }

    private void OnPause()
    {
        m_animator.m_paused = true;

        int count = m_allConjuredSkeletons.Count(x => x.m_active);
        for (int i = 0; i < m_allConjuredSkeletons.Count; i++)
        {
            // Active skeletons are frozen, and inactive ones whose GameObject is still on are
            // destroyed as they are met.
            if (m_allConjuredSkeletons[i].m_active)
            {
                m_allConjuredSkeletons[i].animator.m_paused = true;
            }
            else
            {
                if (m_allConjuredSkeletons[i].gameObject.activeSelf)
                {
                    m_allConjuredSkeletons[i].destroy();
                }
            }
        }

        m_states[m_currentState].OnPause();
    }

    private void OnUnPause()
    {
        m_animator.m_paused = false;
        int count = m_allConjuredSkeletons.Count(x => x.m_active);
        // Logs how many tracked skeletons are active when play resumes.
        Debug.LogFormat("Unpause active count = {0}", count);

        for (int i = 0; i < m_allConjuredSkeletons.Count; i++)
        {
            if (m_allConjuredSkeletons[i].m_active)
            {
                m_allConjuredSkeletons[i].animator.m_paused = false;
            }
            else
            {
                if (m_allConjuredSkeletons[i].gameObject.activeSelf)
                {
                    m_allConjuredSkeletons[i].destroy();
                }
            }
        }

        m_states[m_currentState].OnUnPause();
    }

    public override void OnDamaged(DamageInfo p_damageInfo, Entity p_entity)
    {
        base.OnDamaged(p_damageInfo, p_entity);

        changeState(State.DAMAGED);
    }

    public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity)
    {
        // destroy any conjured skeletons
        for (int i = 0; i < m_allConjuredSkeletons.Count; i++)
        {
            // Active skeletons are killed through their own OnDeath with no damage info and no
            // source entity.
            if (m_allConjuredSkeletons[i].m_active)
            {
                m_allConjuredSkeletons[i].OnDeath(null,null);
            }
            else
            {
                if (m_allConjuredSkeletons[i].gameObject.activeSelf)
                {
                    m_allConjuredSkeletons[i].destroy();
                }
            }
        }

        // DEATH is entered before base.OnDeath runs, the reverse of the order in OnDamaged.
        changeState(State.DEATH);
        base.OnDeath(p_damageInfo, p_entity);
    }

    public void setDarkAuraActive(bool p_active)
    {
        // Turning the aura on only acts when it is hidden: it shows it and plays idle.
        if (p_active && !m_darkAura.gameObject.activeSelf)
        {
            m_darkAura.gameObject.SetActive(p_active);
            m_darkAura.Play("idle");
        }
        else if (m_darkAura.gameObject.activeSelf)
        {
            // When the aura is shown and p_active is false, it plays "dispelled" and hides only
            // after that animation completes.
            m_darkAura.PlayWithCallBack("dispelled",() => { m_darkAura.gameObject.SetActive(p_active); });
        }
    }

    public Vector2 getFurthestPointFromPlayer()
    {
        // Strict > with a start of 0 keeps the earliest point on ties; for distances 3, 5, 5 it
        // returns index 1, and an empty list returns Vector2.zero.
        float furthestDistance = 0f;
        Vector2 spawnPoint = Vector2.zero;

        for (int i = 0; i < m_spawnPoints.Count; i++)
        {
            float d = Vector2.Distance(m_player.position, getSpawnPoint(i));
            if(d > furthestDistance) {
                furthestDistance = d;
                spawnPoint = getSpawnPoint(i);
            }
        }

        return spawnPoint;
    }

    public Vector2 getFurthestPointFromPlayer(Vector2 p_exclude)
    {
        float furthestDistance = 0f;
        Vector2 spawnPoint = Vector2.zero;

        for (int i = 0; i < m_spawnPoints.Count; i++)
        {
            // Only a point that matches p_exclude to within float.Epsilon is skipped; if every
            // point is skipped, Vector2.zero is returned.
            if (Vector2.Distance(p_exclude,getSpawnPoint(i)) < float.Epsilon)
            {
                continue;
            }

            float d = Vector2.Distance(m_player.position, getSpawnPoint(i));
            if (d > furthestDistance)
            {
                furthestDistance = d;
                spawnPoint = getSpawnPoint(i);
            }
        }

        return spawnPoint;
    }

    public List<Vector2> getConjurePoints(int count)
    {
        List<Vector2> points = new List<Vector2>();

        // Random floor tiles are requested only on the witch's own floor.
        List<FloorSegmentEntity> floorTiles = 
            m_gameController.currentRoom.getRandomFloorTiles(count, new List<int> { getFloor() });

        for (int i = 0; i < floorTiles.Count; i++)
        {
            // Each point sits 0.125 units above its tile's position.
            Vector2 pos = floorTiles[i].position + (Vector2.up * 0.125f);
            points.Add(pos);
        }

        return points;
    }

    public List<Vector2> getConjureSpawnPoints(int count)
    {
        List<Vector2> points = new List<Vector2>();
        // Picks come from a copy, so removing a chosen point leaves the transforms untouched and
        // no point is returned twice.
        List<Vector2> pointsCopy = new List<Vector2>(m_conjureSpawnPoints.Select(x => (Vector2)x.position));

        for (int i = 0; i < count; i++)
        {
            // Random.Range with int bounds excludes the max, so r is a valid index; if count
            // exceeds the number of points, indexing the empty copy throws.
            int r = UnityEngine.Random.Range(0, pointsCopy.Count);
            Vector2 pos = pointsCopy[r];
            points.Add(pos);
            pointsCopy.RemoveAt(r);
        }

        return points;
    }

    public override void destroy()
    {
        // Removes the four handlers added in initialize before the entity is torn down.
        m_gameHud.pauseAction -= OnPause;
        m_gameHud.unpauseAction -= OnUnPause;
        m_player.playerDeath -= OnPause;
        m_player.playerRevive -= OnUnPause;

        base.destroy();
    }

    /* Skeleton Events */
    public void OnConjuredEntity(Entity p_entity)
    {
        // The preDestroyed hook keeps the live list current.
        p_entity.preDestroyed += OnDestroyedConjuredEntity;
        m_conjuredEntities.Add(p_entity);

        // Contains keeps the history list free of duplicates when the same entity is reported
        // again.
        if (!m_allConjuredSkeletons.Contains(p_entity))
        {
            m_allConjuredSkeletons.Add(p_entity);
        }
    }

    public void OnDestroyedConjuredEntity(Entity p_entity)
    {
        // Unhooks first so this handler does not stay attached to the destroyed entity.
        p_entity.preDestroyed -= OnDestroyedConjuredEntity;
        m_conjuredEntities.Remove(p_entity);
    }
}
