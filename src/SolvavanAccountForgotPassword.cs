/*
 * Runs a forgot-password form that turns exit, privacy-policy and reset-password clicks into the
 * Exit, PrivacyPolicy and ResetPassword events, leaving the request to whoever listens. OnError
 * shows a PlayFab failure by setting a message, shaking the container sideways, marking the email
 * field and showing the label. Selecting the email field clears that error state again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using PlayFab;
using DG.Tweening;

public class SolvavanAccountForgotPassword : ViewComponent
{
	public RectTransform m_container;
	public Button m_exitButton;
	public SolvavanInputField m_emailField;
	public TextMeshProUGUI m_errorLabel;
	public Button m_resetPasswordButton;
	public Button m_privacyPolicyButton;

	Tweener m_errorShake;

	/// <summary>
	/// Each event starts with an empty handler, so raising it needs no null check.
	/// </summary>
	public event System.Action Exit = () => { };
	public event System.Action PrivacyPolicy = () => { };
	public event System.Action ResetPassword = () => { };

	public override void initialize()
	{
		base.initialize();
		m_emailField.initialize();

		m_emailField.Selected += OnLabelSelected;

		Utils.setActive(m_errorLabel, false);

		m_exitButton.onClick.AddListener(OnExit);
		m_privacyPolicyButton.onClick.AddListener(OnPrivacyPolicy);
		m_resetPasswordButton.onClick.AddListener(OnResetPassword);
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
		if (p_error.Error == PlayFabErrorCode.AccountNotFound)
		{
			m_errorLabel.text = "INCORRECT USERNAME OR PASSWORD.\n<color=white>TRY AGAIN.";
		}
		else if(p_error.Error == PlayFabErrorCode.InvalidEmailOrPassword)
		{
			m_errorLabel.text = "INCORRECT USERNAME OR PASSWORD.\n<color=white>TRY AGAIN.";
		}
		else 
		{
			m_errorLabel.text = string.Format("UNKNOWN ERROR: {0}", p_error.Error);
		}
		
		// The previous shake is completed above, and resetting to zero starts every shake from the
		// rest position.
		m_container.anchoredPosition = Vector2.zero;
		m_errorShake = m_container.DOShakeAnchorPos(0.5f, Vector2.right * 32, 10, 0.0f, false, false);
		m_emailField.showError();
		Utils.setActive(m_errorLabel, true);
	}

	void OnLabelSelected()
	{
		m_emailField.setToNormal();
		Utils.setActive(m_errorLabel, false);
	}

	void OnResetPassword()
	{
		ResetPassword();
	}

	void OnPrivacyPolicy()
	{
		PrivacyPolicy();
	}

	void OnExit()
	{
		Exit();
	}
}
