/*
 * Runs the Jack-o-Mage boss as a state machine with seven states, all registered in initialize
 * before it enters INTRO. initialize also hooks HUD pause and player death or revive, creates the
 * bomb formation object at the origin and prepares a disabled head hit box. States place bombs
 * through spawnPumpkinBomb, which records each one so explodeBombs can set them all off at once. A
 * hit during MOVE_TO_CORNER_AND_WAIT moves to MOVE_TO_CORNER_AND_SPAWN_BOMBS, and any other hit
 * moves to DAMAGED. On death the event hooks are removed before the DEATH state starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class JackOMage : BossEntity
{
    public enum State
    {
        INTRO,
        MOVE_TO_CORNER_AND_WAIT,
        BOX_MOLLI_INSIDE_VINES,
        MOVE_TO_CORNER_AND_SPAWN_BOMBS,
        VINE_ATTACK,
        DAMAGED,
        DEATH
    }


    public SpriteAnimation m_head;
    public SpriteAnimation m_multiTell;
    public SpriteAnimation m_multiTellLeft;
    public GameObject m_pumpkinBombFormationsPrefab;
    public GameObject m_vineHorzPrefab;
    public GameObject m_vineVertPrefab;

    [HideInInspector] public PumpkinBombFormations m_pumpkinBombFormations;
    [HideInInspector] public HitBox m_headHitBox;
    [HideInInspector] public List<PumpkinBomb> m_pumpkinBombs;

    public override void initialize()
    {
        base.initialize();

        m_gameHud.pauseAction += OnPause;
        m_gameHud.unpauseAction += OnUnPause;
        // Player death and revive reuse the pause handlers, so the boss freezes while the player
        // is dead.
        m_player.playerDeath += OnPause;
        m_player.playerRevive += OnUnPause;
        m_multiTell.gameObject.SetActive(false);

        GameObject go = Instantiate(m_pumpkinBombFormationsPrefab);
        m_pumpkinBombFormations = go.GetComponent<PumpkinBombFormations>();
        m_pumpkinBombFormations.transform.position = Vector2.zero;

        // Passing true includes inactive children, so the head hit box is found even when it
        // starts hidden.
        m_headHitBox = m_head.GetComponentInChildren<HitBox>(true);
        m_headHitBox.initialize(this);
        m_headHitBox.active = false;

        m_pumpkinBombs = new List<PumpkinBomb>();

        // OnPause and OnUnPause index m_states by m_currentState, so every state the boss can
        // enter needs an entry here.
        m_states.Add(State.INTRO, new JackOMageIntroState(this));
        m_states.Add(State.MOVE_TO_CORNER_AND_WAIT, new JackOMageMoveToCornerAndWaitState(this));
        m_states.Add(State.BOX_MOLLI_INSIDE_VINES, new JackOMageBoxMolliInsideVinesState(this));
        m_states.Add(State.MOVE_TO_CORNER_AND_SPAWN_BOMBS, new JackOMageMoveToCornerAndSpawnBombsState(this));
        m_states.Add(State.VINE_ATTACK, new JackOMageVineAttackState(this));
        m_states.Add(State.DAMAGED, new JackOMageDamagedState(this));
        m_states.Add(State.DEATH, new JackOMageDeathState(this));
        changeState(State.INTRO);
    }

    public void spawnPumpkinBomb(Vector2 p_position)
    {
        Room current = m_gameController.currentRoom;
        // Spawned through the current room under the key "pumpkinBomb" and then moved to the given
        // position.
        PumpkinBomb pb = current.spawnEntity<PumpkinBomb>("pumpkinBomb", true);
        pb.position = p_position;
        m_pumpkinBombs.Add(pb);
    }

    public void explodeBombs()
    {
        for (int i = 0; i < m_pumpkinBombs.Count; i++)
        {
            // Skips null entries, which include bombs Unity has already destroyed, since destroyed
            // objects compare equal to null.
            if (m_pumpkinBombs[i] != null)
            {
                m_pumpkinBombs[i].explode();
            }
        }

        // Clearing after the loop means each bomb is exploded at most once and the next wave
        // starts from an empty list.
        m_pumpkinBombs.Clear();
    }

    /// <summary>
    /// do stuff to entity after being damaged
    /// </summary>
    /// <param name="p_damageInfo"></param>
    public override void OnDamaged(DamageInfo p_damageInfo, Entity p_entity)
    {
        base.OnDamaged(p_damageInfo, p_entity);

        // A hit while waiting in the corner moves to the bomb state instead of the damaged
        // reaction.
        if (m_currentState.Equals(State.MOVE_TO_CORNER_AND_WAIT))
        {
            changeState(State.MOVE_TO_CORNER_AND_SPAWN_BOMBS);
        }
        else
        {
            changeState(State.DAMAGED);
        }
    }

    /// <summary>
    /// do stuff to entity on death
    /// </summary>
    /// <param name="p_damageInfo"></param>
    public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity)
    {
        // The same four handlers added in initialize are removed, so later pause or revive events
        // no longer reach this boss.
        m_gameHud.pauseAction -= OnPause;
        m_gameHud.unpauseAction -= OnUnPause;
        m_player.playerDeath -= OnPause;
        m_player.playerRevive -= OnUnPause;

        base.OnDeath(p_damageInfo, p_entity);

        changeState(State.DEATH);
    }

    private void OnPause()
    {
        m_animator.m_paused = true;
        // The head and both tell animations have their own pause flags, so each must be set
        // alongside the main animator.
        m_head.m_paused = true;
        m_multiTell.m_paused = true;
        m_multiTellLeft.m_paused = true;
        m_states[m_currentState].OnPause();
    }

    private void OnUnPause()
    {
        m_animator.m_paused = false;
        m_head.m_paused = false;
        m_multiTell.m_paused = false;
        m_multiTellLeft.m_paused = false;
        m_states[m_currentState].OnUnPause();
    }
}
