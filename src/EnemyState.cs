/*
 * Base class for enemy behaviour states. It stores the enemy it drives and looks up the shared
 * application controllers once, so subclasses can change game state, play effects or read the
 * current room without further lookups. Every lifecycle and pause hook is empty, so a subclass
 * overrides only the ones it needs.
 */
using UnityEngine;

public class EnemyState
{
    protected EnemyEntity m_enemy;
    protected ApplicationController m_controller;
    protected EffectsController m_effectsController;
    protected GameController m_gameController;
    protected StateController m_stateController;
    protected DarkOverlayController m_transitionController;

    /// <summary>
    /// Each controller is fetched from the ApplicationController singleton, which therefore has to
    /// exist before any state is built.
    /// </summary>
    public EnemyState(EnemyEntity p_enemy)
    {
        m_enemy = p_enemy;
        m_controller = Singleton<ApplicationController>.Instance;
        m_effectsController = m_controller.getController<EffectsController>();
        m_gameController = m_controller.getController<GameController>();
        m_stateController = m_controller.getController<StateController>();
        m_transitionController = m_controller.getController<DarkOverlayController>();
    }

    public virtual void enter()
    {

    }

    public virtual void update(float p_delta)
    {

    }

    public virtual void exit()
    {

    }

    public virtual void OnPause()
    {

    }

    public virtual void OnUnPause()
    {

    }
}
