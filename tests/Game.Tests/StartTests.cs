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
    public void ANewPlayerIsOfferedANewGameOrALoginThenTheIntro()
    {
        ApplicationController controller = startGame(null);
        ViewController views = controller.getController<ViewController>();

        Assert.Equal(StateDefinition.LOADING, controller.getController<StateController>().currentState);
        ValroVelRecoveryPopup popup = views.getView<ValroVelRecoveryPopup>(ViewDefinition.VALROVEL_ACCOUNT_RECOVERY);
        popup.m_newGameButton.onClick.Invoke();
        run(1.5f);

        Assert.Equal(StateDefinition.INTRO_CUTSCENE, controller.getController<StateController>().currentState);
    }
}
