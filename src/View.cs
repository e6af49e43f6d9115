using UnityEngine;

/// <summary>
/// Base of every screen and popup. ViewController initializes a view once with the application
/// controller, then opens it; close ends with the view's object destroyed.
/// </summary>
public class View : MonoBehaviour
{
	protected ApplicationController m_controller;
	protected ViewController m_viewController;
	protected StateController m_stateController;

	/// <summary>Layout for notched screens; this build has none.</summary>
	protected bool m_iPhoneX = false;

	/// <summary>True on the frame the back key (Android's back button) is pressed.</summary>
	protected bool backButtonPressed
	{
		get { return Input.GetKeyDown(KeyCode.Escape); }
	}

	public virtual void initialize(ApplicationController p_controller)
	{
		m_controller = p_controller;
		m_viewController = m_controller.getController<ViewController>();
		m_stateController = m_controller.getController<StateController>();
	}

	public virtual void open()
	{
	}

	public virtual void close()
	{
		Destroy(gameObject);
	}

	public virtual void update(float p_delta)
	{
	}
}
