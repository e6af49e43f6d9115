using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Base of the main menu's tests: the game started as the host starts it, its views and flashlight
/// screen, the player's data and its save on the device, a restart on the same data folder, a
/// finger's touches and drags.
/// </summary>
public abstract class MenuTest : EngineTest
{
    protected ApplicationController app;

    protected DataController data { get { return app.getController<DataController>(); } }

    protected PlayerData playerData { get { return data.playerData; } }

    protected StateDefinition state { get { return app.getController<StateController>().currentState; } }

    protected T view<T>(ViewDefinition p_view) where T : View
    {
        return app.getController<ViewController>().getView<T>(p_view);
    }

    /// <summary>A returning player on the menu with nothing offered on the start: the day's login bonus taken, the account offered.</summary>
    protected static PlayerData atTheMenu()
    {
        PlayerData save = returningPlayer();
        save.loginBonusData.lastRewardClaimTime = DateTime.Today.Ticks;
        save.solvavanAccountData.promptedForSolvavanAccount = true;
        return save;
    }

    /// <summary>Starts the game with the save (none: the one on the device) and returns its flashlight screen, if it is on the menu.</summary>
    protected FlashlightScreen start(PlayerData p_save)
    {
        app = startGame(p_save);
        MainMenuScreen menu = view<MainMenuScreen>(ViewDefinition.MAIN_MENU);
        return menu != null ? menu.flashlightScreen : null;
    }

    /// <summary>Quits and starts the game again on what it saved.</summary>
    protected FlashlightScreen restart()
    {
        EngineLoop.Reset();
        return start(null);
    }

    /// <summary>A touch on the active button of that name under the object.</summary>
    protected static void click(Component p_under, string p_name)
    {
        p_under.GetComponentsInChildren<Button>().First(b => b.name == p_name).onClick.Invoke();
    }

    /// <summary>A touch on the button, and half a second for what it starts.</summary>
    protected static void click(Component p_button)
    {
        p_button.GetComponent<Button>().onClick.Invoke();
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

    /// <summary>The player's data as this device saved it.</summary>
    protected static PlayerData saved()
    {
        string json = PlayerPrefs.GetString(SAVE_KEY);
        return JsonUtility.FromJson<PlayerData>(json.StartsWith("{") ? json : Assets.SimpleZip.Zip.Decompress(json));
    }
}
