/*
 * Runs an enemy whose behaviour lives in four state objects registered under the State keys.
 * Initialization hooks the HUD pause events, starts the sprite fully transparent and enters
 * FIND_PLAYER. Death switches to DEATH, and pause or unpause is passed on to whichever state is
 * current.
 */
using UnityEngine;

public class Knight : SmartEnemyEntity
{
    public FlashWhiteEffect m_flashEffect;

    public enum State
    {
        FIND_PLAYER = 0,
        ATTACK,
        BOUNCE,
        DEATH,
    }

    public override void initialize()
    {
        base.initialize();

        m_gameHud.pauseAction += OnPaused;
        m_gameHud.unpauseAction += OnUnPaused;

        m_states.Add(State.FIND_PLAYER, new KnightFindPlayerState(this));
        m_states.Add(State.ATTACK, new KnightAttackState(this));
        m_states.Add(State.BOUNCE, new KnightBounceBackState(this));
        m_states.Add(State.DEATH, new KnightDeathState(this));

        // Alpha 0 makes the sprite invisible before the first state runs.
        m_renderer.color = new Color(1f, 1f, 1f, 0f);
        changeState(State.FIND_PLAYER);
    }

    protected override void createShadow()
    {

    }

    public override void OnDeath(DamageInfo p_damageInfo, Entity p_entity)
    {
        // Switches to DEATH before the base death handling runs.
        changeState(State.DEATH);
        base.OnDeath(p_damageInfo, p_entity);
    }

    /// <summary>
    /// Only the state currently active is told about pause and unpause; the other states are not
    /// notified.
    /// </summary>
    private void OnPaused()
    {
        m_animator.m_paused = true;
        m_states[m_currentState].OnPause();
    }

    private void OnUnPaused()
    {
        m_animator.m_paused = false;
        m_states[m_currentState].OnUnPause();
    }
}
