/*
 * Base behaviour for UI pieces that need the game's controllers. initialize fetches the
 * ApplicationController singleton and caches each controller found by type, including view, state
 * and GameScreen, in protected fields for subclasses.
 */
using UnityEngine;

public class ViewComponent : MonoBehaviour {

    protected ApplicationController m_controller;
    protected ViewController m_viewController;
    protected GameController m_gameController;
    protected StateController m_stateController;
    protected EffectsController m_effectsController;
    protected DataController m_dataController;
    protected DailyChallengeController m_dailyChallengeController;
    protected EconomyController m_economyController;
    protected AchievementsController m_achievementsController;
    protected GameScreen m_gameScreen;
    protected IAPController m_iapController;

    /// <summary>
    /// Uses an as cast, so it yields null when the transform is not a RectTransform.
    /// </summary>
    public RectTransform rect { get { return this.transform as RectTransform; } }

    /// <summary>
    /// Takes no parameter and reads the singleton itself. It is virtual, and an override that skips
    /// the base call leaves every cached field null.
    /// </summary>
    public virtual void initialize()
    {
        m_controller = Singleton<ApplicationController>.Instance;
        m_viewController = m_controller.getController<ViewController>();
        m_gameController = m_controller.getController<GameController>();
        m_stateController = m_controller.getController<StateController>();
        m_effectsController = m_controller.getController<EffectsController>();
        m_dataController = m_controller.getController<DataController>();
        m_gameScreen = m_controller.getController<GameScreen>();
        m_dailyChallengeController = m_controller.getController<DailyChallengeController>();
        m_economyController = m_controller.getController<EconomyController>();
        m_achievementsController = m_controller.getController<AchievementsController>();
        m_iapController = m_controller.getController<IAPController>();
    }
}
