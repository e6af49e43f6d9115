/*
 * Runs the Phantom King boss as a state machine with seven states, entered at INTRO after
 * initialize builds its laser columns. It pauses its body and eyes animations only on player death
 * and resumes them on revive. setupLasers spawns three blue and three red laser columns at x 1.5,
 * 0 and -1.5, in that index order. getBlueLaser returns the blue column under the boss's side of
 * the room, and getRedLasers returns the two red columns away from it. Both getters rebuild all
 * six columns when the first one in their list is missing or inactive.
 */
using System.Collections.Generic;
using UnityEngine;

public class PhantomKing : BossEntity
{
    public enum State
    {
        INTRO,
        FADE_IN_AND_OUT,
        COLUMN_ATTACK,
        EYE_CANDY_ATTACK,
        VULNERABLE,
        DAMAGED,
        DEATH
    }

    public SpriteAnimation m_eyes;
    public Transform m_candyKingPivot;
    public SpriteAnimation m_candyKing;
    public SpriteAnimation m_aura;
    public SpriteAnimation m_peppermint;

    [Space]
    public Bullet m_phantomKingBulletPrefab;
    public GameObject m_soulExpolosion;
    public LaserColumn m_blueLaserPrefab;
    public LaserColumn m_redLaserPrefab;
    private List<LaserColumn> m_blueLasers;
    private List<LaserColumn> m_redLasers;

    [HideInInspector] public bool m_usingBlueAttackNext;

    public override void initialize()
    {
        base.initialize();

        // Only player death and revive freeze this boss; it adds no HUD pause handlers.
        m_player.playerDeath += OnPlayerDeath;
        m_player.playerRevive += OnPlayerRevive;

        // The aura and soul explosion start hidden.
        m_aura.gameObject.SetActive(false);
        m_soulExpolosion.SetActive(false);

        m_states.Add(State.INTRO, new PhantomKingIntroState(this));
        m_states.Add(State.FADE_IN_AND_OUT, new PhantomKingFadeInAndOutState(this));
        m_states.Add(State.COLUMN_ATTACK, new PhantomKingColumnAttackState(this));
        m_states.Add(State.EYE_CANDY_ATTACK, new PhantomKingEyeCandyAttackState(this));
        m_states.Add(State.VULNERABLE, new PhantomKingVulnerableState(this));
        m_states.Add(State.DAMAGED, new PhantomKingDamagedState(this));
        m_states.Add(State.DEATH, new PhantomKingDeathState(this));

        // The columns must exist before INTRO begins, since states fetch them through the getters.
        setupLasers();

        changeState(State.INTRO);
    }

    private void OnPlayerDeath()
    {
        m_animator.m_paused = true;
        m_eyes.m_paused = true;
    }

    private void OnPlayerRevive()
    {
        m_animator.m_paused = false;
        m_eyes.m_paused = false;
    }

    public override void OnDamaged(DamageInfo p_damageInfo, Entity p_entity)
    {
        base.OnDamaged(p_damageInfo, p_entity);

        changeState(State.DAMAGED);
    }

    public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity)
    {
        m_player.playerDeath -= OnPlayerDeath;
        m_player.playerRevive -= OnPlayerRevive;
        base.OnDeath(p_damageInfo, p_entity);

        changeState(State.DEATH);
    }

    private void setupLasers()
    {
        m_blueLasers = new List<LaserColumn>();
        m_redLasers = new List<LaserColumn>();
        Room current = m_gameController.currentRoom;

        // Index order matters: 0 is at x 1.5, 1 at 0 and 2 at -1.5, and both getters rely on it.
        LaserColumn lc = current.spawnEntity<LaserColumn>(m_blueLaserPrefab, false);
        lc.position = new Vector2(1.5f, 0);
        m_blueLasers.Add(lc);

        lc = current.spawnEntity<LaserColumn>(m_blueLaserPrefab, false);
        lc.position = new Vector2(0f, 0);
        m_blueLasers.Add(lc);

        lc = current.spawnEntity<LaserColumn>(m_blueLaserPrefab, false);
        lc.position = new Vector2(-1.5f, 0);
        m_blueLasers.Add(lc);

        lc = current.spawnEntity<LaserColumn>(m_redLaserPrefab, false);
        lc.position = new Vector2(1.5f, 0);
        m_redLasers.Add(lc);

        lc = current.spawnEntity<LaserColumn>(m_redLaserPrefab, false);
        lc.position = new Vector2(0f, 0);
        m_redLasers.Add(lc);

        lc = current.spawnEntity<LaserColumn>(m_redLaserPrefab, false);
        lc.position = new Vector2(-1.5f, 0);
        m_redLasers.Add(lc);
    }

    public LaserColumn getBlueLaser()
    {
        // Only index 0 is checked, and a rebuild replaces both the blue and the red lists because
        // setupLasers creates both.
        if(m_blueLasers == null || m_blueLasers[0] == null || !m_blueLasers[0].m_active)
        {
            setupLasers();
        }

        // The ±1 thresholds split the room in three: x 1.2 gives the column at 1.5, x -2 gives
        // -1.5 and x 0.5 gives the centre.
        if(position.x > 1f)
        {
            return m_blueLasers[0];
        }
        else if(position.x < -1f)
        {
            return m_blueLasers[2];
        }

        return m_blueLasers[1];
    }

    public List<LaserColumn> getRedLasers()
    {
        if (m_redLasers == null || m_redLasers[0] == null || !m_redLasers[0].m_active)
        {
            setupLasers();
        }

        // The two columns not matching the boss's side are returned; at x 1.2 these are the ones
        // at 0 and -1.5.
        if (position.x > 1f)
        {
            return new List<LaserColumn> { m_redLasers[1], m_redLasers[2] };
        }
        else if (position.x < -1f)
        {
            return new List<LaserColumn> { m_redLasers[0], m_redLasers[1] };
        }

        // In the centre band the outer columns at 1.5 and -1.5 are returned.
        return new List<LaserColumn> { m_redLasers[0], m_redLasers[2]};
    }
}
