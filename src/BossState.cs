/// <summary>
/// Base for boss behaviour states: it holds the boss entity and the game's controllers, and offers
/// enter, update, exit and pause hooks that do nothing until a subclass overrides them.
/// </summary>
public class BossState
{
    protected BossEntity m_boss;
    protected ApplicationController m_controller;
    protected EffectsController m_effectsController;
    protected GameController m_gameController;
    protected StateController m_stateController;
    protected DarkOverlayController m_transitionController;

    /// <summary>
    /// Controllers are looked up once from the ApplicationController singleton and cached for the
    /// state's lifetime.
    /// </summary>
    public BossState(BossEntity p_boss)
    {
        m_boss = p_boss;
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
