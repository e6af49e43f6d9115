/*
 * Runs a minion that, after its spawn animation, flies to a target point, drops poison gloop,
 * plays a summon animation and then replaces itself with the entity named by m_enemyToSpawn. The
 * target is either a raw position or a floor segment, and a floor segment blinks until the wisp
 * lands or dies. When a witch is linked, the summoned entity is reported to the witch and is not
 * added to the room's pool.
 */
using UnityEngine;

public class NecroWisp : EnemyEntity
{
    public string m_enemyToSpawn;
    public TileEffect m_poisonGloop;

    private bool m_moveToTarget;
    private Vector2 m_targetPosition;
    private float m_speed;
    private NecroWitch m_necroWitch;
    private FloorSegmentEntity m_currentFloor;
    private bool m_addSpawnedEntityToPool;

    public override void initialize()
    {
        base.initialize();

        m_moveToTarget = false;
        m_currentFloor = null;
        m_addSpawnedEntityToPool = true;

        AudioController.Play("NecroWitch-SpawnMinion");
        m_animator.PlayWithCallBack("spawn", () =>
        {
            m_moveToTarget = true;
        });

        // The wisp can be hit only when the game state lets flashlights destroy projectiles.
        m_hitBox.active = m_gameController.gameState.flashlightsDestroyProjectiles;
    }

    protected override void createShadow() { }
    public override void updateShadow(float p_deltaTime) { }

    public virtual void setTarget(float speed, Vector2 targetPosition)
    {
        m_speed = speed;
        m_targetPosition = targetPosition;
    }

    /// <summary>
    /// The segment blinks white to mark the landing spot. Its y is snapped to the room's floor
    /// height for the floor found at the segment's y plus 0.5, and x keeps the segment's x.
    /// </summary>
    public virtual void setTarget(float p_speed, FloorSegmentEntity p_floor)
    {
        m_speed = p_speed;
        m_currentFloor = p_floor;
        m_currentFloor.blink(ColorUtils.ToColor("#ffffff"), BlendModes.BlendMode.Overlay);

        int floorIndex = m_gameController.currentRoom.getCurrentFloor(m_currentFloor.position.y + 0.5f);
        float yPos = m_gameController.currentRoom.getFloorYPos(floorIndex);

        m_targetPosition = new Vector2(m_currentFloor.position.x, yPos);
    }

    public void setNecroWitch(NecroWitch p_necroWitch)
    {
        m_necroWitch = p_necroWitch;
        m_addSpawnedEntityToPool = false;
    }

    public override void update(float p_deltaTime)
    {
        base.update(p_deltaTime);

        if (m_moveToTarget)
        {
            moveToTarget(p_deltaTime);
        }
    }

    private void moveToTarget(float p_deltaTime)
    {
        this.position = Vector2.MoveTowards(this.position, m_targetPosition, m_speed * p_deltaTime);

        // MoveTowards never overshoots, and the 0.001 check snaps the wisp exactly onto the target
        // before it stops moving and turns off its damager.
        if (Vector2.Distance(this.position, m_targetPosition) <= 0.001f)
        {
            this.position = m_targetPosition;
            m_moveToTarget = false;
            this.damager.active = false;
            spawnEnemy();
        }
    }

    private void spawnEnemy()
    {
        m_currentFloor.stopBlink();

        spawnGloop();

        // The wisp destroys itself only after the summon callback has spawned the new entity at
        // the wisp's position.
        m_animator.PlayWithCallBack("summon", () =>
        {
            Entity l_entity = m_gameController.currentRoom.spawnEntity<Entity>(m_enemyToSpawn, m_addSpawnedEntityToPool);
            l_entity.position = this.position;

            if (m_necroWitch)
            {
                m_necroWitch.OnConjuredEntity(l_entity);
            }

            this.destroy();
        });
    }

    private void spawnGloop()
    {
        PoisonGloop l_gloop = (PoisonGloop)m_gameController.currentRoom.spawnEntity<TileEffect>(m_poisonGloop, true);
        l_gloop.position = this.position;
        // The gloop dissipates after 4 and is placed facing down.
        l_gloop.m_dissipateTime = 4f;
        l_gloop.place(Vector2.down);
    }

    public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity)
    {
        // Stops travel and clears any floor blink, because the landing path that would clear it
        // will no longer run.
        m_moveToTarget = false;

        if (m_currentFloor != null)
        {
            m_currentFloor.stopBlink();
        }

        base.OnDeath(p_damageInfo, p_entity);
    }
}
