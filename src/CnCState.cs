/// <summary>
/// Base of the game's states: caches the controllers its subclasses use. States are built when
/// StateController starts, after every controller has been added.
/// </summary>
public class CnCState : State
{
    protected ApplicationController m_controller;
    protected GameController m_gameController;
    protected ViewController m_viewController;
    protected StateController m_stateController;
    protected DataController m_dataController;
    protected EffectsController m_effectsController;
    protected DarkOverlayController m_transitionController;
    protected ShareController m_shareController;
    protected EconomyController m_economyController;
    protected TimeController m_timeController;
    protected GameScreen m_gameScreen;
    protected AchievementsController m_achievementsController;
    protected NotificationController m_notificationController;

    public CnCState()
    {
        m_controller = Singleton<ApplicationController>.Instance;
        m_gameController = m_controller.getController<GameController>();
        m_viewController = m_controller.getController<ViewController>();
        m_stateController = m_controller.getController<StateController>();
        m_dataController = m_controller.getController<DataController>();
        m_effectsController = m_controller.getController<EffectsController>();
        m_transitionController = m_controller.getController<DarkOverlayController>();
        m_shareController = m_controller.getController<ShareController>();
        m_economyController = m_controller.getController<EconomyController>();
        m_timeController = m_controller.getController<TimeController>();
        m_gameScreen = m_controller.getController<GameScreen>();
        m_achievementsController = m_controller.getController<AchievementsController>();
        m_notificationController = m_controller.getController<NotificationController>();
    }

    /// <summary>
    /// Whether entities move and act in this state; only gameplay states say yes.
    /// </summary>
    public virtual bool updateEntities
    {
        get { return false; }
    }
}
