/*
 * Base for game controllers that caches shared sibling controllers in protected fields during
 * initialize. Subclasses can rely on these fields only after initialize has run.
 */
using UnityEngine;

public class CnCController : Controller
{
	protected DataController m_dataController;
	protected EconomyController m_economyController;
    protected DarkOverlayController m_transitionController;
    protected GameController m_gameController;
    protected TimeController m_timeController;

    public override void initialize()
	{
		base.initialize ();
		// Each controller is looked up by its type through m_controller.
		m_dataController = m_controller.getController<DataController>();
		m_economyController = m_controller.getController<EconomyController>();
        m_transitionController = m_controller.getController<DarkOverlayController>();
        m_gameController = m_controller.getController<GameController>();
        m_timeController = m_controller.getController<TimeController>();
    }
}
