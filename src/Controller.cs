/*
 * Base component for controllers: initialize caches the application controller singleton and asks
 * it for the view and state controllers, while the three lifecycle hooks do nothing unless
 * overridden.
 */
using UnityEngine;

public class Controller : MonoBehaviour
{
	protected ApplicationController m_controller;
	protected ViewController m_viewController;
	protected StateController m_stateController;

	public virtual void initialize()
	{
		m_controller = Singleton<ApplicationController>.Instance;
		m_viewController = m_controller.getController<ViewController>();
		m_stateController = m_controller.getController<StateController>();
	}

	public virtual void onApplicationAwake()
	{
	}

	public virtual void onApplicationStart()
	{
	}

	public virtual void onApplicationClose()
	{
	}
}
