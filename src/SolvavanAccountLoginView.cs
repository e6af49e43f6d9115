/*
 * Runs a login form that turns clicks on exit, create-account, login, privacy-policy and
 * forgot-password into matching events for a listener to handle, and does no login itself. OnError
 * shows a PlayFab failure by choosing a message, shaking the container sideways, marking both
 * input fields and showing the error label. Selecting either field clears that state again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PlayFab;
using DG.Tweening;

public class SolvavanAccountLoginView : ViewComponent
{
	public RectTransform m_container;
	public Button m_exitButton;
	public Button m_switchToCreateAccount;
	public SolvavanInputField m_emailField;
	public SolvavanInputField m_passwordField;
	public Button m_forgotPasswordField;
	public TextMeshProUGUI m_errorLabel;
	public Button m_loginButton;
	public Button m_privacyPolicyButton;

	Tweener m_errorShake;

	/// <summary>
	/// Each event starts with an empty handler, so raising it needs no null check.
	/// </summary>
	public event System.Action Exit = () => { };
	public event System.Action PrivacyPolicy = () => { };
	public event System.Action SwitchToCreateAccount = () => { };
	public event System.Action Login = () => { };
	public event System.Action ForgotPassword = () => { };

	public override void initialize()
	{
		base.initialize();
		m_emailField.initialize();
		m_passwordField.initialize();

		m_emailField.Selected += OnLabelSelected;
		m_passwordField.Selected += OnLabelSelected;

		Utils.setActive(m_errorLabel, false);

		m_switchToCreateAccount.onClick.AddListener(OnSwitchToCreateAccount);
		m_loginButton.onClick.AddListener(OnLogin);
		m_privacyPolicyButton.onClick.AddListener(OnPrivacyPolicy);
		m_exitButton.onClick.AddListener(OnExit);
		m_forgotPasswordField.onClick.AddListener(OnForgotPassword);
	}

	public void OnError(PlayFabError p_error)
	{
		// Errors that arrive while the form's object is inactive are ignored.
		if (!gameObject.activeSelf)
		{
			return;
		}

		if (m_errorShake != null && m_errorShake.IsActive())
		{
			m_errorShake.Kill(true);
		}
		// An unknown account and a wrong email or password show the same message; any other code
		// is shown by its enum name.
		if (p_error.Error == PlayFabErrorCode.AccountNotFound)
		{
			m_errorLabel.text = "INCORRECT USERNAME OR PASSWORD.\n<color=white>TRY AGAIN.";
		}
		else if (p_error.Error == PlayFabErrorCode.InvalidEmailOrPassword)
		{
			m_errorLabel.text = "INCORRECT USERNAME OR PASSWORD.\n<color=white>TRY AGAIN.";
		}
		else
		{
			m_errorLabel.text = string.Format("UNKNOWN ERROR: {0}", p_error.Error);
		}

		// The previous shake is completed above, and resetting to zero starts every shake from the
		// rest position, so repeated errors don't leave the form offset.
		m_container.anchoredPosition = Vector2.zero;
		m_errorShake = m_container.DOShakeAnchorPos(0.5f, Vector2.right * 32, 10, 0.0f, false, false);
		m_emailField.showError();
		m_passwordField.showError();
		Utils.setActive(m_errorLabel, true);
	}

	/// <summary>
	/// Selecting either field resets both, because OnError marks both.
	/// </summary>
	void OnLabelSelected()
	{
		m_emailField.setToNormal();
		m_passwordField.setToNormal();
		Utils.setActive(m_errorLabel, false);
	}

	void OnLogin()
	{
		Login();
	}

	void OnSwitchToCreateAccount()
	{
		SwitchToCreateAccount();
	}

	void OnPrivacyPolicy()
	{
		PrivacyPolicy();
	}

	void OnExit()
	{
		Exit();
	}

	void OnForgotPassword()
	{
		ForgotPassword();
	}
}
