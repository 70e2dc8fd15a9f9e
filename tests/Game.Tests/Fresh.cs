using System;
using System.IO;
using System.Reflection;
using Engine;
using UnityEngine;

/// <summary>
/// Starts the program anew for a test: the game's singletons dropped, the player reset, the game
/// config read as the game reads it, in a new data folder unless the test keeps the last one.
/// StartGame goes on as the program does, from the first scene into the lobby.
/// </summary>
public static class Fresh
{
    public static void Start(bool keepData = false)
    {
        Player.Output = TextWriter.Null;
        Player.Reset();
        if (!keepData)
        {
            Environment.SetEnvironmentVariable("SLOTS_DATA_PATH", Path.Combine(Path.GetTempPath(), "slots-tests", Guid.NewGuid().ToString("N")));
        }
        foreach (Type type in typeof(GameLogic).Assembly.GetTypes())
        {
            type.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, null);
        }
        typeof(PreLobbyLogic).GetField("sessionStarted", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        LobbyLogic.LobbyBG = null;
        LobbyLogic.LobbyCardData = null;
        Amplitude.Events.Clear();
        AppStore.SetPaid(false);
        Scenes.Register();
        GameConfig.Instance.LoadConfig(new MemoryStream(((TextAsset)Resources.Load("Game")).bytes));
    }

    public static LobbyLogic StartGame(bool keepData = false)
    {
        Start(keepData);
        Player.LoadScene("LobbyLoader");
        Player.Wait(0.5f);
        return (LobbyLogic)UnityEngine.Object.FindObjectOfType(typeof(LobbyLogic));
    }

    /// <summary>
    /// From the lobby, taps the machine's card and then the help dialog's play button.
    /// </summary>
    public static GameLogic StartMachine(string name)
    {
        StartGame();
        Player.Tap(name);
        Player.Wait(2f);
        Player.Tap("HelpPlay");
        return (GameLogic)UnityEngine.Object.FindObjectOfType(typeof(GameLogic));
    }
}
