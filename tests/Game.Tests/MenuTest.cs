using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Base of the main menu's tests: the game started as the host starts it, its views, its buttons by
/// name and the save on the device.
/// </summary>
public abstract class MenuTest : EngineTest
{
    protected ApplicationController m_app;

    protected DataController data { get { return m_app.getController<DataController>(); } }

    protected PlayerData player { get { return data.playerData; } }

    protected T view<T>(ViewDefinition p_view) where T : View
    {
        return m_app.getController<ViewController>().getView<T>(p_view);
    }

    /// <summary>A returning player on the menu with nothing offered on the start: the day's login bonus taken, the account offered.</summary>
    protected static PlayerData atTheMenu()
    {
        PlayerData playerData = returningPlayer();
        playerData.loginBonusData.lastRewardClaimTime = DateTime.Today.Ticks;
        playerData.solvavanAccountData.promptedForSolvavanAccount = true;
        return playerData;
    }

    protected void start(PlayerData p_save)
    {
        m_app = startGame(p_save);
    }

    /// <summary>A touch on the active button of that name under the object.</summary>
    protected static void click(Component p_under, string p_name)
    {
        p_under.GetComponentsInChildren<Button>().First(b => b.name == p_name).onClick.Invoke();
    }

    /// <summary>The player's data as this device saved it.</summary>
    protected static PlayerData saved()
    {
        string json = PlayerPrefs.GetString(SAVE_KEY);
        return JsonUtility.FromJson<PlayerData>(json.StartsWith("{") ? json : Assets.SimpleZip.Zip.Decompress(json));
    }
}
