/*
 * Gives views a shared set of game controller references. initialize takes the application
 * controller and lets the base View initialize. It then looks up each controller by type and
 * caches it in a protected field for subclasses to use. Subclasses must read these fields only
 * after initialize has run, since reference fields start null.
 */
using UnityEngine;
using UnityEngine.UI;

public class CnCView : View {

    protected DataController                m_dataController;
    protected EffectsController             m_effectsController;
    protected GameController                m_gameController;
    protected EconomyController             m_economyController;
    protected DarkOverlayController         m_transitionController;
    protected AchievementsController        m_achievementsController;
    protected NotificationController        m_notificationController;
    protected DailyChallengeController      m_dailyChallengeController;
    protected IAPController                 m_iapController;

    /// <summary>
    /// The base call comes first, and the lookups below go through the inherited m_controller
    /// rather than through p_controller.
    /// </summary>
    public override void initialize(ApplicationController p_controller)
    {
        base.initialize(p_controller);

        m_gameController = m_controller.getController<GameController>();
        m_dataController = m_controller.getController<DataController>();
        m_effectsController = m_controller.getController<EffectsController>();
        m_economyController = m_controller.getController<EconomyController>();
        m_transitionController = m_controller.getController<DarkOverlayController>();
        m_achievementsController = m_controller.getController<AchievementsController>();
        m_notificationController = m_controller.getController<NotificationController>();
        m_dailyChallengeController = m_controller.getController<DailyChallengeController>();
        m_iapController = m_controller.getController<IAPController>();
    }
}
