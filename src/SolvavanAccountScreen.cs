/*
 * Hosts three panels, create account, login and forgot password, and shows one at a time.
 * initialize wires each panel's events to handlers here, so it must run before the panels are
 * used. Account creation and password recovery call the PlayFab client API directly, while login
 * goes through DataController and waits for its LoadComplete or Error event. Every error is raised
 * through Error and passed to all three panels. The success paths end in OnExit, which raises Exit
 * and then closes this view.
 */
using System;
using UnityEngine;
using PlayFab;
using PlayFab.ClientModels;
using EasyMobile;

public class SolvavanAccountScreen : CnCView
{
    public SolvavanAccountLoginView     m_login;
    public SolvavanCreateAccountView    m_createAccount;
    public SolvavanAccountForgotPassword    m_forgotPassword;

    /// <summary>
    /// The events start with empty delegates, so Invoke needs no null check.
    /// </summary>
    public event Action<RegisterPlayFabUserResult>  RegisterPlayFabUser = delegate {};
    public event Action<PlayFabError>               Error = delegate {};
    public event Action                             Exit = delegate {};

    public override void initialize( ApplicationController p_controller )
    {
        base.initialize( p_controller );

        m_createAccount.initialize();
        m_login.initialize();
        m_forgotPassword.initialize();

        m_createAccount.Exit                += OnExit;
        m_createAccount.HasAccount          += OnHasAccount;
        m_createAccount.PrivacyPolicy       += OnPrivacyPolicy;
        m_createAccount.CreateAccount       += OnCreateAccount;

        m_login.Exit                        += OnExit;
        m_login.Login                       += OnLogin;
        m_login.PrivacyPolicy               += OnPrivacyPolicy;
        m_login.SwitchToCreateAccount       += SwitchToCreateAccount;
        m_login.ForgotPassword              += OnForgotPassword;

        // Leaving the forgot-password panel returns to the login panel rather than leaving the
        // screen.
        m_forgotPassword.Exit               += OnHasAccount;
        m_forgotPassword.PrivacyPolicy      += OnPrivacyPolicy;
        m_forgotPassword.ResetPassword      += OnResetPassword;
    }

    /// <summary>
    /// This method and the two show methods below each leave exactly one of the three panels
    /// active.
    /// </summary>
    public void showCreateAccountDialogue( bool p_animate )
    {
        if( !p_animate )
        {
            Utils.setActive(m_createAccount, true );
            Utils.setActive(m_login, false );
            Utils.setActive(m_forgotPassword, false);
        }
        else
        {
            Utils.setActive(m_createAccount, true );
            Utils.setActive(m_login, false );
            Utils.setActive(m_forgotPassword, false);
        }
    }

    public void showLoginDialogue( bool p_animate )
    {
        if( !p_animate )
        {
            Utils.setActive(m_createAccount, false );
            Utils.setActive(m_login, true );
            Utils.setActive(m_forgotPassword, false);
        }
        else
        {
            Utils.setActive(m_createAccount, false );
            Utils.setActive(m_login, true );
            Utils.setActive(m_forgotPassword, false);
        }
    }

    public void showForgotPassword( bool p_animate )
    {
        if( !p_animate )
        {
            Utils.setActive(m_createAccount, false );
            Utils.setActive(m_login, false );
            Utils.setActive(m_forgotPassword, true);
        }
        else
        {
            Utils.setActive(m_createAccount, false );
            Utils.setActive(m_login, false );
            Utils.setActive(m_forgotPassword, true);
        }
    }

    /// <summary>
    /// Copies the form fields into the stored account data first, then builds the request from
    /// those stored values, so the username also serves as the display name. GetUserData asks for
    /// user data to come back with the result.
    /// </summary>
    public void OnCreateAccount()
    {
        m_dataController.playerData.solvavanAccountData.username            = m_createAccount.m_userNameField.m_inputField.text;
        m_dataController.playerData.solvavanAccountData.email               = m_createAccount.m_emailField.m_inputField.text;
        m_dataController.playerData.solvavanAccountData.password            = m_createAccount.m_passwordField.m_inputField.text;

        var registerRequest                         = new RegisterPlayFabUserRequest();
        registerRequest.DisplayName                 = m_dataController.playerData.solvavanAccountData.username;
        registerRequest.Username                    = m_dataController.playerData.solvavanAccountData.username;
        registerRequest.Email                       = m_dataController.playerData.solvavanAccountData.email;
        registerRequest.Password                    = m_dataController.playerData.solvavanAccountData.password;
        registerRequest.TitleId                     = "YOUR_TITLE_ID";
        registerRequest.InfoRequestParameters       = new GetPlayerCombinedInfoRequestParams();
        registerRequest.InfoRequestParameters.GetUserData = true;

        // Success goes to OnRegisterPlayFabUserSuccess, and any failure goes to OnPlayFabError.
        PlayFabClientAPI.RegisterPlayFabUser( registerRequest, OnRegisterPlayFabUserSuccess, OnPlayFabError );
    }

    /// <summary>
    /// Stores the typed credentials in player data, then asks DataController to log in.
    /// </summary>
    private void OnLogin()
    {
        m_dataController.playerData.solvavanAccountData.email               = m_login.m_emailField.m_inputField.text;
        m_dataController.playerData.solvavanAccountData.password            = m_login.m_passwordField.m_inputField.text;
    
        // Removing before adding keeps a single subscription even if login is pressed again before
        // a result arrives. Removing a handler that isn't attached does nothing in C#.
        m_dataController.LoadComplete        -= OnLoginSuccessful;
        m_dataController.Error       -= OnPlayFabError;
        m_dataController.LoadComplete        += OnLoginSuccessful;
        m_dataController.Error       += OnPlayFabError;
        m_dataController.LoginSolvavanAccount();
    }

    private void OnResetPassword()
    {
        SendAccountRecoveryEmailRequest request = new SendAccountRecoveryEmailRequest();
        request.Email = m_forgotPassword.m_emailField.m_inputField.text;
        request.TitleId = "YOUR_TITLE_ID";
        
        PlayFabClientAPI.SendAccountRecoveryEmail( request, OnResetSuccessful, OnPlayFabError );
    }

    private void OnResetSuccessful( SendAccountRecoveryEmailResult p_result )
    {
        NativeUI.Alert( "Recovery Email Sent 🐙", "A recovery email sent, follow the steps to change your password." );
        showLoginDialogue( true );
    }

    /// <summary>
    /// Detaches both DataController handlers so a later load elsewhere won't close this screen. It
    /// then writes the typed credentials back and exits.
    /// </summary>
    private void OnLoginSuccessful()
    {
        m_dataController.LoadComplete        -= OnLoginSuccessful;
        m_dataController.Error       -= OnPlayFabError;

        m_dataController.playerData.solvavanAccountData.email               = m_login.m_emailField.m_inputField.text;
        m_dataController.playerData.solvavanAccountData.password            = m_login.m_passwordField.m_inputField.text;

        OnExit();
    }

    /// <summary>
    /// Raises RegisterPlayFabUser before DataController.CreatedAccount, so subscribers see the
    /// result first, then closes.
    /// </summary>
    private void OnRegisterPlayFabUserSuccess( RegisterPlayFabUserResult p_result )
    {
        NativeUI.Alert( "Solvavan Account Created 🐙", "Your save files will now be backed up across all devices." );
        RegisterPlayFabUser.Invoke( p_result );
        m_dataController.CreatedAccount( p_result );
        OnExit();
    }

    /// <summary>
    /// Shared by registration, login and recovery. All three panels receive the error, whichever
    /// one is visible.
    /// </summary>
    private void OnPlayFabError( PlayFabError p_error )
    {
        Error.Invoke( p_error );
        
        m_createAccount.OnError( p_error );
        m_login.OnError( p_error );
        m_forgotPassword.OnError( p_error );
    }

    /// <summary>
    /// Exit is raised before the view closes, so listeners run while this view is still open.
    /// </summary>
    private void OnExit()
    {
        Exit.Invoke();
        m_viewController.close( ViewDefinition.VALROVEL_ACCOUNT_SCREEN );
    }

    private void OnHasAccount()
    {
        showLoginDialogue( true );
    }

    private void SwitchToCreateAccount()
    {
        showCreateAccountDialogue( true );
    }

    private void OnPrivacyPolicy()
    {
        Application.OpenURL( "http://www.publisher.example/#policy" );
    }

    private void OnForgotPassword()
    {
        showForgotPassword( true );
    }
}
