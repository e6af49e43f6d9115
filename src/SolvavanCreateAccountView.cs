/*
 * A form for creating an account, which turns its button clicks into events and shows PlayFab
 * errors. initialize must run first: it initializes the three input fields, hooks their Selected
 * events and the button clicks, and hides the error label. OnError maps the error code to a
 * message, shakes the container and turns every field red. Selecting any field afterwards runs
 * OnLabelSelected, which restores all the fields and hides the message again.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using GameDataEditor;
using DG.Tweening;
using PlayFab;

public class SolvavanCreateAccountView : ViewComponent
{
	public RectTransform m_container;
	public Button m_exitButton;
	public Button m_hasAccountButton;
	public SolvavanInputField m_userNameField;
	public SolvavanInputField m_emailField;
	public SolvavanInputField m_passwordField;
	public TextMeshProUGUI m_errorLabel;
	public Button m_createAccountButton;
	public Button m_privacyPolicyButton;

	/// <summary>
	/// Kept so that a shake still running from an earlier error can be ended before a new one
	/// starts.
	/// </summary>
	Tweener m_errorShake;

	/// <summary>
	/// Each event starts with an empty delegate, so it can be raised with no null check even when
	/// nothing has subscribed.
	/// </summary>
	public event System.Action Exit = delegate {};
	public event System.Action HasAccount = delegate {};
	public event System.Action PrivacyPolicy = delegate {};
	public event System.Action CreateAccount = delegate {};

	public SolvavanCreateAccountView() {}

	public override void initialize()
	{
		base.initialize ();

		m_userNameField.initialize ();
		m_emailField.initialize ();
		m_passwordField.initialize ();

		m_userNameField.Selected += OnLabelSelected;
		m_emailField.Selected += OnLabelSelected;
		m_passwordField.Selected += OnLabelSelected;

		Utils.setActive(m_errorLabel, false);

		m_hasAccountButton.onClick.AddListener (OnHasAccount);
		m_createAccountButton.onClick.AddListener (OnCreateAccount);
		m_privacyPolicyButton.onClick.AddListener (OnPrivacyPolicy);
		m_exitButton.onClick.AddListener (OnExit);
	}

	public void OnError (PlayFabError p_error)
	{
		// An error that arrives while the form is inactive is ignored and leaves the form's state
		// unchanged.
		if(!gameObject.activeSelf)
		{
			return;
		}

		if(null != m_errorShake && m_errorShake.IsActive())
		{
			// Kill(true) completes the running shake rather than just stopping it, before the
			// position is reset below.
			m_errorShake.Kill (true);
		}

		if(PlayFabErrorCode.EmailAddressNotAvailable == p_error.Error)
		{
			m_errorLabel.text = "EMAIL ADDRESS NOT AVAILABLE.\n<color=white>TRY AGAIN.";
		}
		else if(PlayFabErrorCode.InvalidEmailAddress == p_error.Error)
		{
			m_errorLabel.text = "EMAIL ADDRESS NOT AVAILABLE.\n<color=white>TRY AGAIN.";
		}
		else if(PlayFabErrorCode.InvalidPassword == p_error.Error)
		{
			m_errorLabel.text = "NOT A VALID PASSWORD.\n<color=white>TRY AGAIN.";
		}
		else if(PlayFabErrorCode.InvalidUsername == p_error.Error)
		{
			m_errorLabel.text = "USERNAME NOT AVAILABLE.\n<color=white>TRY AGAIN.";
		}
		else if(PlayFabErrorCode.NameNotAvailable == p_error.Error)
		{
			m_errorLabel.text = "USERNAME NOT AVAILABLE.\n<color=white>TRY AGAIN.";
		}
		else if(PlayFabErrorCode.ProfaneDisplayName == p_error.Error)
		{
			m_errorLabel.text = "USERNAME NOT AVAILABLE.\n<color=white>TRY AGAIN.";
		}
		else if(PlayFabErrorCode.UsernameNotAvailable == p_error.Error)
		{
			m_errorLabel.text = "USERNAME NOT AVAILABLE.\n<color=white>TRY AGAIN.";
		}
		else if(PlayFabErrorCode.InvalidParams == p_error.Error)
		{
			m_errorLabel.text = "ALL FIELDS ARE REQUIRED.\n<color=white>TRY AGAIN.";
		}
		else
		{
			// Codes that are not mapped show the name of the enum value after the prefix.
			m_errorLabel.text = string.Format ("UNKNOWN ERROR: {0}", p_error.Error);
		}

		// The container is reset to the origin so each shake starts from the same place instead of
		// drifting from an earlier offset.
		m_container.anchoredPosition = Vector2.zero;
		m_errorShake = m_container.DOShakeAnchorPos (0.5f, Vector2.right * 32f, 10);

		m_userNameField.showError ();
		m_emailField.showError ();
		m_passwordField.showError ();

		Utils.setActive (m_errorLabel, true);
	}

	void OnLabelSelected ()
	{
		m_userNameField.setToNormal ();
		m_emailField.setToNormal ();
		m_passwordField.setToNormal ();

		Utils.setActive (m_errorLabel, false);
	}

	void OnHasAccount ()
	{
		HasAccount ();
	}

	void OnCreateAccount ()
	{
		CreateAccount ();
	}

	void OnPrivacyPolicy ()
	{
		PrivacyPolicy ();
	}

	void OnExit ()
	{
		Exit ();
	}
}
