/*
 * Drives the menu's account screens through their buttons and input fields, as a player would.
 * openSignUp starts the game with the account prompt not yet shown and follows the sign-up popup
 * to the account screen. create fills the create-account form, presses create, runs half a second
 * and returns the error label's text. The first test makes an account, then starts a second
 * install under another data folder, logs in and settles the save conflict by picking the account.
 * The second test checks each refusal message.
 */
using System;
using System.IO;
using PlayFab;
using UnityEngine;
using Xunit;

public class AccountTests : MenuTest
{
    private SolvavanAccountScreen openSignUp()
    {
        PlayerData save = atTheMenu();
        // Cleared so that start brings up the sign-up popup, whose login button then leads to the
        // account screen.
        save.solvavanAccountData.promptedForSolvavanAccount = false;
        start(save);
        view<SolvavanAccountSignUpPopup>(ViewDefinition.VALROVEL_ACCOUNT_SIGN_UP).m_loginButton.onClick.Invoke();
        return view<SolvavanAccountScreen>(ViewDefinition.VALROVEL_ACCOUNT_SCREEN);
    }

    private static void fill(SolvavanInputField p_field, string p_text)
    {
        p_field.m_inputField.text = p_text;
    }

    private static string create(SolvavanAccountScreen p_screen, string p_name, string p_email, string p_password)
    {
        fill(p_screen.m_createAccount.m_userNameField, p_name);
        fill(p_screen.m_createAccount.m_emailField, p_email);
        fill(p_screen.m_createAccount.m_passwordField, p_password);
        p_screen.m_createAccount.m_createAccountButton.onClick.Invoke();
        // Half a second of frames is run before the error label is read, so the answer to the
        // click has been shown.
        run(0.5f);
        return p_screen.m_createAccount.m_errorLabel.text;
    }

    [Fact]
    public void AnAccountMadeHereBringsTheProgressBackOnAnotherDeviceAndAConflictIsSettledByTheChoice()
    {
        // This device's own login (a custom id numbered by its requests) is not the other device's.
        PlayerPrefs.SetInt("requestTimes", 4);
        SolvavanAccountScreen screen = openSignUp();
        create(screen, "molli", "molli@example.com", "secret1");
        run(2f);
        Assert.True(data.IsCloudSaveSetup());
        Assert.Null(view<SolvavanAccountScreen>(ViewDefinition.VALROVEL_ACCOUNT_SCREEN));

        // Another device: a new player, who plays a while (the autosave) and then logs in.
        EngineLoop.Reset();
        // A fresh data folder gives the second start a save location apart from the first run's.
        Application.persistentDataPath = Path.Combine(dataPath, "other-device");
        start(null);
        run(6f);
        view<ValroVelRecoveryPopup>(ViewDefinition.VALROVEL_ACCOUNT_RECOVERY).m_loginButton.onClick.Invoke();
        screen = view<SolvavanAccountScreen>(ViewDefinition.VALROVEL_ACCOUNT_SCREEN);
        fill(screen.m_login.m_emailField, "molli@example.com");
        fill(screen.m_login.m_passwordField, "secret1");
        screen.m_login.m_loginButton.onClick.Invoke();
        run(0.5f);

        SolvavanConflictingAccountScreen conflict = view<SolvavanConflictingAccountScreen>(ViewDefinition.VALROVEL_ACCOUNT_CONFLICT);
        // The second entry is expected to be the logged-in account. Picking it and pressing load
        // brings its progress in, so both the live data and the saved file end with 1200 souls and
        // the account's username.
        Assert.Equal("molli", conflict.m_accounts[1].m_username.text);
        conflict.m_accounts[1].m_button.onClick.Invoke();
        conflict.m_loadButton.onClick.Invoke();
        run(2f);

        Assert.Equal(StateDefinition.FLASHLIGHT_SELECT, app.getController<StateController>().currentState);
        Assert.Equal((1200, 40), (playerData.souls, playerData.ectoplasm));
        Assert.Equal((1200, "molli"), (saved().souls, saved().solvavanAccountData.username));
    }

    [Fact]
    public void AMalformedOrTakenEmailAShortPasswordAndAWrongLoginAreRefusedWithTheGamesMessage()
    {
        SolvavanAccountScreen screen = openSignUp();
        // An address without an @ gets the same message as a taken address, and a three-letter
        // password is refused even with a valid address.
        Assert.Equal("EMAIL ADDRESS NOT AVAILABLE.\n<color=white>TRY AGAIN.", create(screen, "molli", "molli-at-example", "secret1"));
        Assert.Equal("NOT A VALID PASSWORD.\n<color=white>TRY AGAIN.", create(screen, "molli", "molli@example.com", "abc"));
        create(screen, "molli", "molli@example.com", "secret1");
        run(2f);

        click(view<MainMenuScreen>(ViewDefinition.MAIN_MENU), "m_settingsButton");
        run(1f);
        // With the account made, the settings screen's account button reopens the account screen,
        // where the same address under another name is refused as taken.
        screen = openAccountFromSettings();
        Assert.Equal("EMAIL ADDRESS NOT AVAILABLE.\n<color=white>TRY AGAIN.", create(screen, "olli", "molli@example.com", "secret2"));

        screen.m_createAccount.m_hasAccountButton.onClick.Invoke();
        fill(screen.m_login.m_emailField, "molli@example.com");
        fill(screen.m_login.m_passwordField, "wrong-password");
        screen.m_login.m_loginButton.onClick.Invoke();
        run(0.5f);
        Assert.Equal("INCORRECT USERNAME OR PASSWORD.\n<color=white>TRY AGAIN.", screen.m_login.m_errorLabel.text);

        // The reset request leaves the forgot-password panel, and the login panel shows again.
        screen.m_login.m_forgotPasswordField.onClick.Invoke();
        fill(screen.m_forgotPassword.m_emailField, "molli@example.com");
        screen.m_forgotPassword.m_resetPasswordButton.onClick.Invoke();
        run(0.5f);
        Assert.True(screen.m_login.gameObject.activeSelf);
    }

    private SolvavanAccountScreen openAccountFromSettings()
    {
        view<SettingsScreen>(ViewDefinition.SETTINGS).m_valroVelAccountButton.onClick.Invoke();
        return view<SolvavanAccountScreen>(ViewDefinition.VALROVEL_ACCOUNT_SCREEN);
    }
}
