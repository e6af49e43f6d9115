using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Base of the main menu's tests: the flashlight screen as the game opens it for a save, the player's
/// data, a restart on the same data folder, and a finger's drag.
/// </summary>
public abstract class MainMenuTest : EngineTest
{
    protected ApplicationController controller;

    protected PlayerData playerData { get { return controller.getController<DataController>().playerData; } }

    protected StateDefinition state { get { return controller.getController<StateController>().currentState; } }

    protected T view<T>(ViewDefinition p_view) where T : View
    {
        return controller.getController<ViewController>().getView<T>(p_view);
    }

    /// <summary>Starts the game with the save (none: the one on the device) and returns its flashlight screen.</summary>
    protected FlashlightScreen start(PlayerData p_save)
    {
        controller = startGame(p_save);
        return view<MainMenuScreen>(ViewDefinition.MAIN_MENU).flashlightScreen;
    }

    /// <summary>Quits and starts the game again on what it saved.</summary>
    protected FlashlightScreen restart()
    {
        EngineLoop.Reset();
        return start(null);
    }

    protected static void click(Component p_button)
    {
        p_button.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
        run(0.5f);
    }

    /// <summary>Begins a drag on one object, drops it on the other and ends it, as a finger does.</summary>
    protected static void drag(Component p_from, Component p_to)
    {
        PointerEventData e = new PointerEventData(EventSystem.current);
        DraggableCharm charm = p_from.GetComponent<DraggableCharm>();
        charm.OnBeginDrag(e);
        foreach (IDropHandler h in p_to.GetComponents<IDropHandler>()) h.OnDrop(e);
        charm.OnEndDrag(e);
        run(0.5f);
    }
}
