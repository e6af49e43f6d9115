/*
 * Shared boss base class. initialize scales max health by the game state's boss health percent and
 * loads three soul pickup definitions. Subclasses then register one BossState per enum value in
 * m_states and drive them through changeState. Each hit sprays a fixed burst of small souls from
 * the key spawn point. Death hides the shadow, starts a timed coroutine that spills a random mix
 * of soul sizes, switches the global state to boss-dead and tells the current room. During the
 * intro, Unity's Update ticks the current state itself, so a registered state must be chosen
 * before updateIntro is set.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameDataEditor;
using System;
public class BossEntity : EnemyEntity
{
    /// <summary>
    /// The same count serves both for each hit and for the death burst.
    /// </summary>
    public const int NUM_SOULS_DROPPED_ON_DAMAGED = 20;
    /// <summary>
    /// This is the gap in seconds between death-burst souls; 20 souls at 0.06 s spread the burst
    /// over about 1.2 s.
    /// </summary>
    public const float DELAY_BETWEEN_SPAWN_SOUL = 0.06f;

    public string bossName;
    protected bool m_updateIntro;

    public bool healthBarFilledManual;

    public GameObject keyPrefab;
    public Transform m_keySpawnLocation;
    protected bool m_spawnKey;

    protected GDEPickupData m_smallSoulPickup;
    protected GDEPickupData m_mediumSoulPickup;
    protected GDEPickupData m_largeSoulPickup;

    /// <summary>
    /// This is the key into m_states, stored as the base Enum so each boss can use its own State
    /// enum.
    /// </summary>
    protected Enum m_currentState;
    protected Dictionary<Enum, BossState> m_states;

    protected bool m_finishedIntro;

    public bool finishedIntro
    {
        get { return m_finishedIntro; }
        set { m_finishedIntro = value; }
    }
    public bool updateIntro
    {
        get { return m_updateIntro; }
        set { m_updateIntro = value; }
    }
    public bool spawnKey
    {
        get { return m_spawnKey; }
        set { m_spawnKey = value; }
    }
    public Vector2 keySpawnPosition
    {
        // m_keySpawnLocation must be assigned; this point is the center of both soul bursts.
        get { return m_keySpawnLocation.position; }
    }

    public override void initialize()
    {
        base.initialize();

        m_finishedIntro = false;
        // The dictionary is created empty here, and subclasses fill it after calling
        // base.initialize.
        m_states = new Dictionary<Enum, BossState>();

        var gameState = m_gameController.gameState;
        // The int cast truncates: a max of 50 at a percent of 0.75 gives 37, not 38. Current
        // health is then reset to the scaled max.
        m_health.maxHealth = (int)(m_health.maxHealth * gameState.bossHealthPercent);
        m_health.currentHealth = m_health.maxHealth;

        m_smallSoulPickup = new GDEPickupData(GameDataEditor.GDEItemKeys.Pickup_smallSoul);
        m_mediumSoulPickup = new GDEPickupData(GameDataEditor.GDEItemKeys.Pickup_mediumSoul);
        m_largeSoulPickup = new GDEPickupData(GameDataEditor.GDEItemKeys.Pickup_largeSoul);
    }

    public virtual void playIntro()
    {

    }

    protected override void Update()
    {
        base.Update();

        // Until the intro finishes, this frame-driven path updates the current state with
        // Time.deltaTime. It indexes m_states without a presence check, so the current state must
        // already be registered.
        if (!m_finishedIntro)
        {
            if (m_updateIntro)
            {
                m_states[m_currentState].update(Time.deltaTime);
            }
        }
    }

    public override void update(float p_deltaTime)
    {
        // A null or unregistered state makes this a no-op rather than throwing.
        if (m_currentState != null && m_states.ContainsKey(m_currentState))
        {
            m_states[m_currentState].update(p_deltaTime);
        }
    }

    public virtual BossState getState(Enum p_state)
    {
        // This throws KeyNotFoundException for a state the subclass never registered.
        return m_states[p_state];
    }

    public virtual void changeState(Enum p_state)
    {
        // Exit runs on the old state before the field changes, and enter runs on the new one
        // after, so a state's enter already sees itself as current. Unregistered states are
        // skipped but still recorded.
        if (m_currentState != null && m_states.ContainsKey(m_currentState))
        {
            m_states[m_currentState].exit();
        }

        m_currentState = p_state;

        if (m_currentState != null && m_states.ContainsKey(m_currentState))
        {
            m_states[m_currentState].enter();
        }
    }

    public virtual bool isState(Enum p_state)
    {
        // Static object.Equals handles null and compares boxed enums by type and value, so equal
        // numbers from different enum types do not match.
        return Equals(m_currentState, p_state);
    }

    public virtual void setInvincible(bool p_invincible)
    {
        // Invincibility only turns the hit box off; the boss's own damage is unaffected.
        m_hitBox.active = !p_invincible;

        if (m_gameHud)
        {
            m_gameHud.m_bossHealthView.setInvincibility(p_invincible);
        }
    }

    public override void OnDamaged(DamageInfo p_damageInfo, Entity p_entity)
    {
        base.OnDamaged(p_damageInfo, p_entity);

        AudioController.Play("DefeatEnemy");
        m_effectsController.ScreenShake(2.0f);

        Vector2 center = keySpawnPosition;
        float circleSize = 0.5f;

        for (int i = 0; i < NUM_SOULS_DROPPED_ON_DAMAGED; i++)
        {
            // Each soul is spawned in the current room at a random point within 0.5 units of the
            // key spawn point, clamped to the room bounds.
            var pickupEntity = m_gameController.currentRoom.spawnEntity<PickupEntity>(m_smallSoulPickup.prefab, true);

            Vector2 spawnPosition = center + UnityEngine.Random.insideUnitCircle*circleSize;
            pickupEntity.position = new Vector2(
                Mathf.Clamp(spawnPosition.x, Room.MIN_X, Room.MAX_X),
                Mathf.Clamp(spawnPosition.y, Room.MIN_Y, Room.MAX_Y));
            pickupEntity.setPickupData(m_smallSoulPickup);

            // The outward direction times 5 becomes the initial push. Because the direction is
            // measured from the clamped position, souls near a wall are pushed along it. A soul
            // placed exactly on the center gets a zero direction from normalized, and so no push.
            Vector2 pushDir = (pickupEntity.position - center).normalized;
            pickupEntity.startMoveToPlayer(pushDir * 5.0f, false);
        }

        if (m_gameHud)
        {
            m_gameHud.updateBossHealth();
        }
    }

    public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity)
    {
        // Only a kill whose damage id is exactly "flashlight" reports the bestiary key to the
        // daily challenge controller.
        if(!string.IsNullOrEmpty(p_damageInfo.id))
        {
            if(p_damageInfo.id.Equals("flashlight"))
            {
                m_dailyChallengeController.OnDefeatGhost(m_bestiaryData.Key);
            }
        }
        if (m_shadow)
        {
            m_shadow.gameObject.SetActive(false);
        }

        if (m_gameHud)
        {
            m_gameHud.updateBossHealth();
        }

        // The burst coroutine keeps running over the following frames, while the rest of this
        // method finishes at once.
        StartCoroutine(GenericDeathSequence());

        AudioController.PauseMusic(1f);

        m_stateController.changeState(StateDefinition.GAME_BOSS_DEAD);
        ((NormalRoom)m_gameController.currentRoom).OnBossDestroyed(this);
    }

    public virtual void OnDeathEnd()
    {
        AudioController.PlayMusic("SpookyAmbience", 1f, 0f, 0f);
    }

    public IEnumerator GenericDeathSequence()
    {
        Vector2 center = keySpawnPosition;
        float circleSize = 0.5f;

        var soulPickups = new[] { m_smallSoulPickup, m_mediumSoulPickup, m_largeSoulPickup };

        for (int i = 0; i < NUM_SOULS_DROPPED_ON_DAMAGED; i++)
        {
            // Random.Range with int bounds excludes the max, so each soul picks one of the three
            // sizes with equal odds.
            GDEPickupData soulPickup = soulPickups[UnityEngine.Random.Range(0, soulPickups.Length)];
            var pickupEntity = m_gameController.currentRoom.spawnEntity<PickupEntity>(soulPickup.prefab, true);

            Vector2 spawnPosition = center + UnityEngine.Random.insideUnitCircle * circleSize;
            pickupEntity.position = new Vector2(
                Mathf.Clamp(spawnPosition.x, Room.MIN_X, Room.MAX_X),
                Mathf.Clamp(spawnPosition.y, Room.MIN_Y, Room.MAX_Y));
            pickupEntity.setPickupData(soulPickup);

            Vector2 pushDir = (pickupEntity.position - center).normalized;
            pickupEntity.startMoveToPlayer(pushDir * 5.0f, true);

            // This yield spaces the souls by DELAY_BETWEEN_SPAWN_SOUL instead of spawning them all
            // in one frame.
            yield return new WaitForSeconds(DELAY_BETWEEN_SPAWN_SOUL);
        }
    }
}
