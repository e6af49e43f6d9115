/*
 * Runs a worm boss made of a head plus m_bodyLinks trailing parts that all follow one shared path.
 * initialize builds the candidate paths from the room's floor heights and the player's position,
 * spawns the body, places it on the first path and starts the intro state. Each time the head
 * reaches a waypoint listed as a shoot point, every part stops, one of three volley patterns
 * fires, and a delayed tween restores the speed. Health is recounted as living body parts plus
 * one, and OnDamaged makes the head vulnerable once every body part is dead. Pause, unpause,
 * player death and revive share one depth counter that freezes and restores movement.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PhantomWorm : BossEntity
{
    public enum State
    {
        INTRO,
        PATH_ATTACK,
        DAMAGED,
        DEATH
    }

    /// <summary>
    /// Seconds the body stays frozen after either of the two fixed volley patterns; the staggered
    /// pattern computes its own duration.
    /// </summary>
    public const float DEFAULT_SHOOT_TIME = 0.72f;

    public int m_bodyLinks;
    public PhantomWormPart m_bodyPrefab;
    public PhantomWormPart m_tailPrefab;
    public PoisonGloop m_poisonGloopPrefab;

    [HideInInspector]
    public List<PhantomWormPart> m_parts;
    [HideInInspector]
    public Tween m_shootTween;

    private PhantomWormHead m_head;
    private PhantomWormPathData m_currentPath;
    private List<PoisonGloop> m_poisons;
    private List<PhantomWormPathData> m_paths;
    /// <summary>
    /// Added to each floor's Y by getFloorHeight; set to 0.5 in initialize.
    /// </summary>
    private float m_offsetY;
    /// <summary>
    /// Head's speed multiplier captured at the first pause and written back to every part when the
    /// last pause is released.
    /// </summary>
    private float m_wormCacheSpeed;
    /// <summary>
    /// Number of outstanding pause requests; only going from 0 to 1 freezes, and only returning to
    /// 0 resumes.
    /// </summary>
    private int m_pauseDepth;

    public PhantomWormHead head
    {
        get
        {
            return m_head;
        }
    }

    public override void initialize()
    {
        base.initialize();
        position    = Vector2.zero;
        m_poisons   = new List<PoisonGloop>();
        // One health point per body link plus one for the head, the same total that OnDamaged
        // recounts.
        m_health.currentHealth  = m_bodyLinks + 1;   
        m_health.maxHealth   = m_bodyLinks + 1;
        m_offsetY = 0.5f;
        // Order matters: paths need the player's floor and the room's floors, createWorm must fill
        // m_parts and m_head before setWormPath positions them, and m_head must exist before the
        // invincibility call and waypoint subscription below.
        initPaths();
        createWorm();
        // Index 0 is the zigzag built around the player's floor; playRandomPath never picks it
        // again.
        setWormPath(m_paths[0]);
        m_head.setInvincible(true);
        m_head.wayPointChangeAction += OnWayPointChange;
        // All four subscriptions are removed in destroy; HUD pause and player death both feed the
        // same pause counter.
        m_gameHud.pauseAction += OnPause;
        m_gameHud.unpauseAction += OnUnpause;
        m_player.playerDeath += OnPause;
        m_player.playerRevive += OnUnpause;
        hitBox.active = false;
        m_states.Add(State.INTRO, new PhantomWormIntroState(this));
        m_states.Add(State.DAMAGED, new PhantomWormDamagedState(this));
        m_states.Add(State.PATH_ATTACK, new PhantomWormPathState(this));
        m_states.Add(State.DEATH, new PhantomWormDeathState(this));
        changeState(State.INTRO);
    }

    public override void OnDamaged(DamageInfo p_damageInfo, Entity p_entity)
    {
        base.OnDamaged(p_damageInfo, p_entity);
        // Health is rebuilt from scratch rather than subtracted: 1 for the head plus one per
        // living body part. With 8 links and 3 dead parts it becomes 1 + 5 = 6. wormIsDead stays
        // true only if every body part is dead.
        int health                  = 1;
        bool wormIsDead             = true;

        for(int i = 1; i < m_parts.Count; i ++)
        {
            if(!m_parts[i].dead)
            {
                health ++;
            }
            wormIsDead = wormIsDead && m_parts[i].dead;
        }

        if(wormIsDead)
        {
            // Calls the head's own setInvincible, which enables its hit box;
            // PhantomWorm.setInvincible only touches body parts.
            m_head.setInvincible(false);
        }

        m_health.currentHealth      = health;
        changeState(State.DAMAGED);
    }

    public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity)
    {
        // Guard so repeated death notifications run the base death handling and the state change
        // only once.
        if(!isState(State.DEATH))
        {
            base.OnDeath(p_damageInfo, p_entity);
            changeState(State.DEATH);
        }
    }

    public void setDamager(bool p_active)
    {
        // Starts at 1, so the head's damager is not toggled here.
        for(int i = 1; i < m_parts.Count; i ++)
        {
            m_parts[i].damager.active = p_active;
        }
    }

    public override void setInvincible(bool p_invincible)
    {
        // Unity's null check on the HUD reference; the body parts below are updated either way.
        if(m_gameHud)
        {
            m_gameHud.m_bossHealthView.setInvincibility(p_invincible);
        }

        // Starts at 1, so the head's invincibility stays under its own control.
        for(int i = 1; i < m_parts.Count; i ++)
        {
            m_parts[i].setInvincible(p_invincible);
        }
    }

    private void initPaths ()
    {
        // COMMON
        float horOffset = 3.0f;
        // The exit waypoint's horizontal distance equals the body link count, so longer worms get
        // a last waypoint farther out.
        float topOffset = m_bodyLinks;

        // EXPOSED SIDE
        float exposedSide   = 1.8f;

        m_paths     = new List<PhantomWormPathData>();

        // Picks two distinct floors among 0 to 3 that differ from the player's floor, in random
        // order; at least three candidates remain, so the loop terminates.
        List<int> randFloor = new List<int>();
        int currentFloor    = m_player.getFloor();
        while(randFloor.Count < 2)
        {
            int rand = Random.Range(0, 4);
            if(!randFloor.Contains(rand) && !currentFloor.Equals(rand))
            {
                randFloor.Add(rand);
            }
        }

        // side points away from the player: a player at x = 1 gives side = -1, so the zigzag
        // starts at x = 3 with the body trailing to the right, crosses to x = -1.8 on the first
        // random floor, moves to the second random floor, then heads to x = m_bodyLinks.
        int side    = m_player.position.x > 0.0f ? -1 : 1;
        
        // UP ZIGZAG
        float speed             = 3.0f;
        // direction is the way the body is laid out behind the head, opposite to travel;
        // setWormPosition spreads the parts along it from startPosition.
        Vector2 direction       = Vector2.right * -side;
        Vector2 startPosition   = new Vector2(horOffset * -side, getFloorHeight(randFloor[0]));
        List<Vector3> waypoints = new List<Vector3>
            {
                new Vector3(exposedSide * side, getFloorHeight(randFloor[0])),
                new Vector3(exposedSide * side, getFloorHeight(randFloor[1])),
                new Vector3(topOffset * -side, getFloorHeight(randFloor[1]) )
            };

        PhantomWormPathData pathData        = new PhantomWormPathData(startPosition, waypoints, direction, speed);
        m_paths.Add(pathData);

        // EXPOSED CORNER BOTTOM TOP
        speed               = 2.0f;
        direction           = Vector2.left;
        startPosition       = new Vector2(-horOffset, getFloorHeight(0));
        waypoints   = new List<Vector3>
            {
                new Vector3(exposedSide, getFloorHeight(0)),
                new Vector3(exposedSide, getFloorHeight(3)),
                new Vector3(-topOffset, getFloorHeight(3))
            };

        pathData            = new PhantomWormPathData(startPosition, waypoints, direction, speed);
        // shootPoints holds waypoint indices; OnWayPointChange halts the worm and fires when the
        // head reports one of them. The zigzag path adds none, so it never triggers a volley.
        pathData.shootPoints.Add(2);
        m_paths.Add(pathData);

        speed               = 2.0f;
        direction           = Vector2.right;
        startPosition       = new Vector2(horOffset, getFloorHeight(0));
        waypoints   = new List<Vector3>()
            {
                new Vector3(-exposedSide, getFloorHeight(0)),
                new Vector3(-exposedSide, getFloorHeight(3)),
                new Vector3(topOffset, getFloorHeight(3)),
            };
        pathData            = new PhantomWormPathData(startPosition, waypoints, direction, speed);
        pathData.shootPoints.Add(2);
        m_paths.Add(pathData);

        speed               = 2.0f;
        direction           = Vector2.right;
        startPosition       = new Vector2(horOffset, getFloorHeight(3));
        waypoints           = new List<Vector3>()
            {
                new Vector3(-exposedSide, getFloorHeight(3)),
                new Vector3(-exposedSide, getFloorHeight(0)),
                new Vector3(topOffset, getFloorHeight(0))
            };

        pathData            = new PhantomWormPathData(startPosition, waypoints, direction, speed);
        pathData.shootPoints.Add(2);
        m_paths.Add(pathData);

        speed               = 2.0f;
        direction           = Vector2.right;
        startPosition       = new Vector2(horOffset, getFloorHeight(2));
        waypoints           = new List<Vector3>()
            {
                new Vector3(0.0f, getFloorHeight(2)),
                new Vector3(0.0f, getFloorHeight(0)),
                new Vector3(topOffset, getFloorHeight(0))
            };
        pathData            = new PhantomWormPathData(startPosition, waypoints, direction, speed);
        pathData.shootPoints.Add(2);
        m_paths.Add(pathData);

        speed               = 2.0f;
        direction           = Vector2.left;
        startPosition       = new Vector2(-horOffset, getFloorHeight(1));
        waypoints           = new List<Vector3>()
            {
                new Vector3(exposedSide, getFloorHeight(1)),
                new Vector3(exposedSide, getFloorHeight(2)),
                new Vector3(-topOffset, getFloorHeight(2))
            };

        pathData            = new PhantomWormPathData(startPosition, waypoints, direction, speed);
        pathData.shootPoints.Add(2);
        m_paths.Add(pathData);

        // The five-waypoint paths below loop across floors 0 and 2 and fire at index 3 instead of
        // 2.
        speed               = 2.0f;
        direction           = Vector2.left;
        startPosition       = new Vector2(-horOffset, getFloorHeight(0));
        waypoints           = new List<Vector3>()
            {
                new Vector3(exposedSide, getFloorHeight(0)),
                new Vector3(exposedSide, getFloorHeight(2)),
                new Vector3(-exposedSide, getFloorHeight(2)),
                new Vector3(-exposedSide, getFloorHeight(0)),
                new Vector3(topOffset, getFloorHeight(0))
            };

        pathData            = new PhantomWormPathData(startPosition, waypoints, direction, speed);
        pathData.shootPoints.Add(3);
        m_paths.Add(pathData);

        speed               = 2.0f;
        direction           = Vector2.right;
        startPosition       = new Vector2(horOffset, getFloorHeight(0));
        waypoints           = new List<Vector3>()
            {
                new Vector3(-exposedSide, getFloorHeight(0)),
                new Vector3(-exposedSide, getFloorHeight(2)),
                new Vector3(exposedSide, getFloorHeight(2)),
                new Vector3(exposedSide, getFloorHeight(0)),
                new Vector3(-topOffset, getFloorHeight(0))
            };

        pathData            = new PhantomWormPathData(startPosition, waypoints, direction, speed);
        pathData.shootPoints.Add(3);
        m_paths.Add(pathData);

        speed               = 2.0f;
        direction           = Vector2.left;
        startPosition       = new Vector2(-horOffset, getFloorHeight(0));
        waypoints           = new List<Vector3>()
            {
                new Vector3(exposedSide, getFloorHeight(0)),
                new Vector3(exposedSide, getFloorHeight(3)),
                new Vector3(-topOffset, getFloorHeight(3))
            };

        pathData            = new PhantomWormPathData(startPosition, waypoints, direction, speed);
        pathData.shootPoints.Add(2);
        m_paths.Add(pathData);

        speed               = 2.0f;
        direction           = Vector2.right;
        startPosition       = new Vector2(horOffset, getFloorHeight(0));
        waypoints           = new List<Vector3>()
            {
                new Vector3(-exposedSide, getFloorHeight(0)),
                new Vector3(-exposedSide, getFloorHeight(3)),
                new Vector3(topOffset, getFloorHeight(3))
            };

        pathData            = new PhantomWormPathData(startPosition, waypoints, direction, speed);
        pathData.shootPoints.Add(2);
        m_paths.Add(pathData);
    }

    public void createWorm()
    {
        // length is the sort-order base: the head gets length + 1 and body part i gets length - i,
        // so each segment draws above the one behind it. With 8 links the head is 15 and the parts
        // run 14 down to 7.
        int length      = 6 + m_bodyLinks;

        m_parts         = new List<PhantomWormPart>();

        m_head          = GetComponentInChildren<PhantomWormHead>();
        m_head.initializePart(this);

        m_parts.Add(m_head);
        m_head.spriteRenderer.sortingOrder = length + 1;

        for(int i = 0; i < m_bodyLinks; i ++)
        {
            // Only the final link uses the tail prefab; with one link the worm is head plus tail.
            PhantomWormPart partPrefab  = i < m_bodyLinks - 1 ? m_bodyPrefab : m_tailPrefab;
            PhantomWormPart part        = m_gameController.currentRoom.spawnEntity<PhantomWormPart>(partPrefab, false);
            part.initializePart(this);
            part.transform.SetParent(transform);
            part.spriteRenderer.sortingOrder = (length - i);

            Vector2 dir             = Vector2.right * part.m_offset;
            // Provisional placement spaced rightward from the animator; in initialize setWormPath
            // repositions every part right after.
            part.position           = (Vector2)m_animator.transform.position + (dir * (i + 1));

            m_parts.Add(part);
        }
    }

    public PhantomWormPathData playRandomPath()
    {
        // The integer Random.Range excludes its upper bound, so indices 1 to Count - 1 are drawn
        // and the opening zigzag at 0 is skipped.
        PhantomWormPathData data = m_paths[Random.Range(1, m_paths.Count)];
        setWormPath(data);
        return data;
    }

    public void playShootingPath()
    {
    }

    public void setWormPosition(Vector2 p_position, Vector2 p_direction)
    {
        for(int i = 0; i < m_parts.Count; i ++)
        {
            PhantomWormPart part    = m_parts[i];
            // Each part sits i times its own m_offset along p_direction from p_position, so the
            // head (i = 0) lands exactly on p_position.
            Vector2 offset          = p_direction * part.m_offset;
            part.position           = p_position + (offset * i);
        }
    }

    public void setWormPath(PhantomWormPathData p_pathData)
    {
        m_currentPath       = p_pathData;
        setWormPosition(m_currentPath.startPosition, m_currentPath.direction);

        // Speeds up as health drops: with 8 links (max 9), health 4 or 3 sets speed 3 and health 2
        // or less sets 4; otherwise the path keeps the speed given in initPaths.
        if(health.currentHealth <= 2)
        {
            m_currentPath.speed     = 4.0f;
        }
        else if(health.currentHealth <= health.maxHealth * 0.5f)
        {
            m_currentPath.speed     = 3.0f;
        }

        for(int i = 0; i < m_parts.Count; i ++)
        {
            PhantomWormPart part    = m_parts[i];
            part.setPath(m_currentPath);
            // Resets any freeze left by a volley or a pause, so the parts move along the new path.
            part.pathSpeedMultiplier = 1.0f;
        }
    }

    private void OnWayPointChange(int p_index)
    {
        // Non-shoot waypoints only play the movement sound below.
        if(m_currentPath.shootPoints.Contains(p_index))
        {
            // The head's multiplier is captured before freezing so the delayed call can restore
            // exactly that value.
            float currentSpeed  = m_head.pathSpeedMultiplier;
            for(int i = 0; i < m_parts.Count; i ++)
            {
                m_parts[i].pathSpeedMultiplier = 0.0f;
            }

            int possibleShoots  = 3;
            // One of three patterns with equal chance; each returns how long the body stays
            // frozen.
            int rand            = Random.Range(0, possibleShoots);
            float timer         = 0.0f;
            if(rand == 0)
            {
                timer = shootABMiddle();
            }
            else if(rand == 1)
            {
                timer = shootABSide();
            }
            else if(rand == 2)
            {
                timer = shootStaggered();
            }

            // The final true makes the delay ignore Unity's time scale, so pausing works through
            // this tween's own timeScale in OnPause. If OnPause runs mid-volley it caches 0, and
            // this callback is what restarts movement.
            m_shootTween        = DOVirtual.DelayedCall(timer, () => 
                {
                    for(int i = 0; i < m_parts.Count; i ++)
                    {
                        m_parts[i].pathSpeedMultiplier = currentSpeed;
                    }
                }, true);
        }

        AudioController.Play("GhostWorm-Movement");
    }

    /// <summary>
    /// Fires the middle trio (parts 3 to 5) when the player lies between parts 3 and 5 along the
    /// axis of travel, otherwise the outer pairs 1-2 and 6-7. The comparisons flip with direction
    /// because part 3 is nearer the head than part 5. Indices up to 7 need at least eight entries
    /// in m_parts; with no movement flag set nothing fires but the default time is still returned.
    /// </summary>
    private float shootABMiddle()
    {
        if(m_head.isMovingUp)
        {
            if(m_player.position.y <= m_parts[3].position.y && m_player.position.y >= m_parts[5].position.y)
            {
                m_parts[3].shoot();
                m_parts[4].shoot();
                m_parts[5].shoot();
            }
            else
            {
                m_parts[1].shoot();
                m_parts[2].shoot();
                m_parts[6].shoot();
                m_parts[7].shoot();
            }
        }
        else if(m_head.isMovingDown)
        {
            if(m_player.position.y >= m_parts[3].position.y && m_player.position.y <= m_parts[5].position.y)
            {
                m_parts[3].shoot();
                m_parts[4].shoot();
                m_parts[5].shoot();
            }
            else
            {
                m_parts[1].shoot();
                m_parts[2].shoot();
                m_parts[6].shoot();
                m_parts[7].shoot();
            }
        }
        else if(m_head.isMovingLeft)
        {
            if(m_player.position.x >= m_parts[3].position.x && m_player.position.x <= m_parts[5].position.x)
            {
                m_parts[3].shoot();
                m_parts[4].shoot();
                m_parts[5].shoot();
            }
            else
            {
                m_parts[1].shoot();
                m_parts[2].shoot();
                m_parts[6].shoot();
                m_parts[7].shoot();
            }
        }
        else if(m_head.isMovingRight)
        {
            if(m_player.position.x <= m_parts[3].position.x && m_player.position.x >= m_parts[5].position.x)
            {
                m_parts[3].shoot();
                m_parts[4].shoot();
                m_parts[5].shoot();
            }
            else
            {
                m_parts[1].shoot();
                m_parts[2].shoot();
                m_parts[6].shoot();
                m_parts[7].shoot();
            }
        }

        return DEFAULT_SHOOT_TIME;
    }

    /// <summary>
    /// Splits the body at part 4 and fires the half on the player's side: parts 1 to 4 are nearer
    /// the head, 4 to 7 nearer the tail, and part 4 fires either way. Moving up, a player at or
    /// above part 4 is ahead of it, so 1 to 4 fire; moving down, the same test selects 4 to 7.
    /// </summary>
    private float shootABSide()
    {
        if(m_head.isMovingUp)
        {
            if(m_player.position.y >= m_parts[4].position.y)
            {
                m_parts[1].shoot();
                m_parts[2].shoot();
                m_parts[3].shoot();
                m_parts[4].shoot();
            }
            else
            {
                m_parts[4].shoot();
                m_parts[5].shoot();
                m_parts[6].shoot();
                m_parts[7].shoot();
            }
        }
        else if(m_head.isMovingDown)
        {
            if(m_player.position.y >= m_parts[4].position.y)
            {
                m_parts[4].shoot();
                m_parts[5].shoot();
                m_parts[6].shoot();
                m_parts[7].shoot();
            }
            else
            {
                m_parts[1].shoot();
                m_parts[2].shoot();
                m_parts[3].shoot();
                m_parts[4].shoot();
            }
        }
        else if(m_head.isMovingLeft)
        {
            if(m_player.position.x >= m_parts[4].position.x)
            {
                m_parts[4].shoot();
                m_parts[5].shoot();
                m_parts[6].shoot();
                m_parts[7].shoot();
            }
            else
            {
                m_parts[1].shoot();
                m_parts[2].shoot();
                m_parts[3].shoot();
                m_parts[4].shoot();
            }
        }
        else if(m_head.isMovingRight)
        {
            if(m_player.position.x >= m_parts[4].position.x)
            {
                m_parts[1].shoot();
                m_parts[2].shoot();
                m_parts[3].shoot();
                m_parts[4].shoot();
            }
            else
            {
                m_parts[4].shoot();
                m_parts[5].shoot();
                m_parts[6].shoot();
                m_parts[7].shoot();
            }
        }

        return DEFAULT_SHOOT_TIME;
    }

    /// <summary>
    /// Fires parts 1 to Count - 2 from head toward tail, one every delay seconds, leaving out the
    /// head and the last part. Dead parts are skipped without waiting; one random index from 2 to
    /// Count - 3 stays silent but still costs a delay.
    /// </summary>
    private IEnumerator shootStaggeredFromStart(float delay)
    {
        int randInactive    = Random.Range(2, m_parts.Count - 2);
        for(int i = 1; i < m_parts.Count - 1; i ++)
        {
            if(m_parts[i].dead)
            {
                continue;
            }

            if(randInactive != i)
            {
                m_parts[i].shoot();
            }

            yield return new WaitForSeconds(delay);
        }
    }

    /// <summary>
    /// Same volley in the opposite order, from the second-to-last part back to part 1.
    /// </summary>
    private IEnumerator shootStaggeredReversed(float delay)
    {
        int randInactive    = Random.Range(2, m_parts.Count - 2);
        for(int i = m_parts.Count - 2; i > 0; i --)
        {
            if(m_parts[i].dead)
            {
                continue;
            }

            if(randInactive != i)
            {
                m_parts[i].shoot();
            }

            yield return new WaitForSeconds(delay);
        }
    }

    /// <summary>
    /// Starts the sweep at the end of the body on the player's side of part 4, then returns the
    /// freeze time as delay times the number of living parts flagged m_shoots; six such parts give
    /// 0.5 × 6 = 3 seconds.
    /// </summary>
    private float shootStaggered()
    {
        float delay     = 0.50f;

        if(m_head.isMovingUp)
        {
            if(m_player.position.y >= m_parts[4].position.y)
            {
                StartCoroutine(shootStaggeredFromStart(delay));
            }
            else
            {
                StartCoroutine(shootStaggeredReversed(delay));
            }
        }
        else if(m_head.isMovingDown)
        {
            if(m_player.position.y >= m_parts[4].position.y)
            {
                StartCoroutine(shootStaggeredReversed(delay));
            }
            else
            {
                StartCoroutine(shootStaggeredFromStart(delay));
            }
        }
        else if(m_head.isMovingLeft)
        {
            if(m_player.position.x >= m_parts[4].position.x)
            {
                StartCoroutine(shootStaggeredReversed(delay));
            }
            else
            {
                StartCoroutine(shootStaggeredFromStart(delay));
            }
        }
        else if(m_head.isMovingRight)
        {
            if(m_player.position.x >= m_parts[4].position.x)
            {
                StartCoroutine(shootStaggeredFromStart(delay));
            }
            else
            {
                StartCoroutine(shootStaggeredReversed(delay));
            }
        }

        int shoots  = m_parts.Count(x => x.m_shoots && !x.dead);
        
        return delay * shoots;
    }

    public void layGloopRight()
    {
        PoisonGloop gloop               = m_gameController.currentRoom.spawnEntity<PoisonGloop>(m_poisonGloopPrefab, true);
        gloop.initialize();
        gloop.place(Vector2.right);
        // Fixed right-edge X at head height; rotation 90 with scaleY 1 here and -1 in layGloopLeft
        // mirrors the puddle for each side.
        gloop.position                  = new Vector2(2.15625f, m_head.position.y);
        gloop.rotation                  = 90.0f;
        gloop.scaleY                    = 1.0f;
        AudioController.Play("GhostWorm-Puddle");
        // Tracked so destroy can explode puddles that are still active.
        m_poisons.Add(gloop);
    }

    public void layGloopLeft()
    {
        PoisonGloop gloop               = m_gameController.currentRoom.spawnEntity<PoisonGloop>(m_poisonGloopPrefab, true);
        gloop.initialize();
        gloop.place(Vector2.left);
        gloop.position                  = new Vector2(-2.15625f, m_head.position.y);
        gloop.rotation                  = 90.0f;
        gloop.scaleY                    = -1.0f;
        AudioController.Play("GhostWorm-Puddle");
        m_poisons.Add(gloop);
    }

    public float getFloorHeight(int p_floor)
    {
        Room currentRoom    = m_gameController.currentRoom;
        // Room floor Y plus m_offsetY (0.5), so path heights sit half a unit above each floor.
        return currentRoom.getFloorYPos(p_floor) + m_offsetY;
    }

    public void OnPause()
    {
        // Counts nested pause sources; only the first one freezes movement and the shoot timer.
        m_pauseDepth ++;
        if(m_pauseDepth > 1)
        {
            return;
        }

        if(m_shootTween != null)
        {
            m_shootTween.timeScale = 0.0f;
        }

        // The head's multiplier stands for the whole worm; if a volley already froze it, this
        // caches 0.
        m_wormCacheSpeed = m_parts[0].pathSpeedMultiplier;
        for(int i = 0; i < m_parts.Count; i ++)
        {
            m_parts[i].pathSpeedMultiplier = 0.0f;
        }
    }

    public void OnUnpause()
    {
        // Clamped at zero, so an unmatched unpause leaves the counter at zero instead of negative;
        // once the count is zero the code below restores the cached speed.
        if(m_pauseDepth > 0)
        {
            m_pauseDepth --;
        }
        if(m_pauseDepth > 0)
        {
            return;
        }

        if(m_shootTween != null)
        {
            m_shootTween.timeScale = 1.0f;
        }

        for(int i = 0; i < m_parts.Count; i ++)
        {
            m_parts[i].pathSpeedMultiplier = m_wormCacheSpeed;
        }
    }

    public override void destroy()
    {
        // Only puddles whose GameObject is still active are exploded; the list is then cleared and
        // released.
        for(int i = 0; i < m_poisons.Count; i ++)
        {
            if(m_poisons[i].gameObject.activeSelf)
            {
                m_poisons[i].explode();
            }
        }
        m_poisons.Clear();
        m_poisons = null;
        // Removes the handlers registered in initialize before the base teardown.
        m_gameHud.pauseAction -= OnPause;
        m_gameHud.unpauseAction -= OnUnpause;
        m_player.playerDeath -= OnPause;
        m_player.playerRevive -= OnUnpause;
        base.destroy();
    }

    protected override void createShadow()
    {
        // NO SHADOW
    }
}
