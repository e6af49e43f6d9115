/*
 * Starts the whole application from a chosen save and checks where it lands. A returning player
 * goes to flashlight select with the Mollis flashlight. On iPhone, the device id is used for the
 * account: the first start has no account id, and a second start with no local save finds the same
 * account again. A new player gets the account recovery popup, and choosing a new game goes to the
 * intro.
 */
using UnityEngine;
using Xunit;

public class StartTests : EngineTest
{
    [Fact]
    public void AReturningPlayerStartsAtTheMainMenu()
    {
        ApplicationController controller = startGame(returningPlayer());
        StateController states = controller.getController<StateController>();

        Assert.Equal(StateDefinition.FLASHLIGHT_SELECT, states.currentState);
        MainMenuScreen menu = controller.getController<ViewController>().getView<MainMenuScreen>(ViewDefinition.MAIN_MENU);
        Assert.Equal(GameDataEditor.GDEItemKeys.Flashlight_MollisFlashlight, menu.flashlightScreen.currentFlashlight.getFlashlightKey());
    }

    [Fact]
    public void AnIPhoneLogsInWithItsDeviceIdAndComesBackToTheSameAccount()
    {
        // Setting the platform to iPhone makes the login use SystemInfo.deviceUniqueIdentifier as
        // the account key.
        Application.platform = RuntimePlatform.IPhonePlayer;
        ApplicationController controller = startGame(returningPlayer());
        SolvavanAccountData account = controller.getController<DataController>().playerData.solvavanAccountData;
        Assert.Equal(StateDefinition.FLASHLIGHT_SELECT, controller.getController<StateController>().currentState);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, account.iosDeviceId);
        Assert.Equal("", account.playFabId);

        // A second start: the device's account is found and its saved data loaded (a new account has none).
        run(6f);
        // The engine loop is reset and the game is started again with no save. The only link to
        // the first session is then the device id.
        EngineLoop.Reset();
        controller = startGame(null);
        account = controller.getController<DataController>().playerData.solvavanAccountData;
        Assert.Equal(StateDefinition.FLASHLIGHT_SELECT, controller.getController<StateController>().currentState);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, account.iosDeviceId);
        Assert.NotEqual("", account.playFabId);
    }

    [Fact]
    public void ANewPlayerIsOfferedANewGameOrALoginThenTheIntro()
    {
        // A null save means a new player, so the game stops in LOADING with the recovery popup
        // open.
        ApplicationController controller = startGame(null);
        ViewController views = controller.getController<ViewController>();

        Assert.Equal(StateDefinition.LOADING, controller.getController<StateController>().currentState);
        ValroVelRecoveryPopup popup = views.getView<ValroVelRecoveryPopup>(ViewDefinition.VALROVEL_ACCOUNT_RECOVERY);
        popup.m_newGameButton.onClick.Invoke();
        run(1.5f);

        Assert.Equal(StateDefinition.INTRO_CUTSCENE, controller.getController<StateController>().currentState);
    }
}
