/*
 * Fire boss that registers eight states, from intro through death, and starts in INTRO. It hooks
 * player death and revive plus the HUD pause events to freeze its animator and forward pause to
 * the current state; destroy removes those same handlers. Damage plays a sound and enters DAMAGED
 * after the base soul burst. Death first explodes any still-active flames, then enters DEATH
 * before the shared boss death handling runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class FireGhost : BossEntity
{
    public enum State
    {
        INTRO,
        MOVE_DOWNWARD_SIDE_TO_SIDE,
        MOVE_WITH_WISPS_ROTATING,
        MOVE_RANDOM,
        CHANGE_TO_SPIRIT_FORM,
        CHANGE_TO_WISP_FORM,
        DAMAGED,
        DEATH
    }

    public Rigidbody2D m_rigidBody;
    public FireSpiritWisp m_fireWispPrefab;
    public Transform m_fireWispSpawnPoint;
    public GameObject m_trailObject;
    public FlambeauFlame m_flambeauFlame;

    /// <summary>
    /// The list starts empty in initialize; when the boss dies, entries that are destroyed or
    /// inactive are skipped.
    /// </summary>
    public List<FlambeauFlame> m_spawnedFlames;

    public override void initialize()
    {
        base.initialize();

        m_player.playerDeath += OnPause;
        m_player.playerRevive += OnUnPause;
        m_gameHud.pauseAction += OnPause;
        m_gameHud.unpauseAction += OnUnPause;

        m_spawnedFlames = new List<FlambeauFlame>();

        // Registration must follow base.initialize, which creates the dictionary, and a duplicate
        // key would make Add throw.
        m_states.Add(State.INTRO, new FireSpiritIntroState(this));
        m_states.Add(State.MOVE_DOWNWARD_SIDE_TO_SIDE, new FireSpiritMoveDownardSideToSideState(this));
        m_states.Add(State.MOVE_WITH_WISPS_ROTATING, new FireSpiritMoveWithWispsRotating(this));
        m_states.Add(State.MOVE_RANDOM, new FireSpiritMoveRandomState(this));
        m_states.Add(State.CHANGE_TO_SPIRIT_FORM, new FireSpiritChangeToSpiritFormState(this));
        m_states.Add(State.DAMAGED, new FireSpiritDamageState(this));
        m_states.Add(State.CHANGE_TO_WISP_FORM, new FireSpiritChangeToWispFormState(this));
        m_states.Add(State.DEATH, new FireSpiritDeathState(this));

        changeState(State.INTRO);
    }

    void OnPause()
    {
        m_animator.m_paused = true;
        // This requires a current state, which initialize sets to INTRO.
        m_states[m_currentState].OnPause();
    }

    void OnUnPause()
    {
        m_animator.m_paused = false;
        m_states[m_currentState].OnUnPause();
    }

    public override void OnDamaged(DamageInfo p_damageInfo, Entity p_entity)
    {
        base.OnDamaged(p_damageInfo, p_entity);

        AudioController.Play("FireSpirit-Damage");
        changeState(State.DAMAGED);
    }

    public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity)
    {
        AudioController.Play("FireSpirit-Death");

        for (int i = 0; i < m_spawnedFlames.Count; i++)
        {
            if (m_spawnedFlames[i] && m_spawnedFlames[i].gameObject.activeSelf)
            {
                m_spawnedFlames[i].explode();
            }
        }
        // DEATH is entered before base.OnDeath switches the global game state and notifies the
        // room.
        changeState(State.DEATH);

        base.OnDeath(p_damageInfo, p_entity);
    }

    public override void destroy()
    {
        m_player.playerDeath -= OnPause;
        m_player.playerRevive -= OnUnPause;

        m_gameHud.pauseAction -= OnPause;
        m_gameHud.unpauseAction -= OnUnPause;

        base.destroy();
    }
}
