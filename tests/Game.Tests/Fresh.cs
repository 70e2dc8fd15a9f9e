using System;
using System.IO;
using System.Reflection;
using Engine;
using UnityEngine;

/// <summary>
/// Starts the program anew for a test: the game's singletons dropped, the player reset, the game
/// config read as the game reads it, in a new data folder unless the test keeps the last one.
/// </summary>
public static class Fresh
{
    public static void Start(bool keepData = false)
    {
        if (!keepData)
        {
            Environment.SetEnvironmentVariable("SLOTS_DATA_PATH", Path.Combine(Path.GetTempPath(), "slots-tests", Guid.NewGuid().ToString("N")));
        }
        foreach (Type type in new Type[] { typeof(StatsManager), typeof(UserManager), typeof(GameConfig), typeof(IncentiveManager) })
        {
            type.GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        Player.Reset();
        Player.Output = TextWriter.Null;
        Amplitude.Events.Clear();
        Scenes.Register();
        GameConfig.Instance.LoadConfig(new MemoryStream(((TextAsset)Resources.Load("Game")).bytes));
    }
}
