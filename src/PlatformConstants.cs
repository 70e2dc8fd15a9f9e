using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

public static class PlatformConstants
{
    public const string GAME_VERSION = "1.0";

    public const string HIGHEST_WIN_LEADERBOARD_NAME = "HighestWin";

    /// <summary>
    /// The content server: the setting SLOTS_CONTENT_URL, else the copy of its files beside the program.
    /// </summary>
    public static readonly string S3_BASE = Environment.GetEnvironmentVariable("SLOTS_CONTENT_URL")
        ?? new Uri(Path.Combine(AppContext.BaseDirectory, "content")).AbsoluteUri;

    public static AmplitudeConfig AmplitudeConfig { get; } = new AmplitudeConfig() { Key = "slots-amplitude" };

    private static readonly object[] MetricConfigs = { new FlurryConfig() { Key = "slots-flurry" }, AmplitudeConfig };

    /// <summary>
    /// The packages of the purchase dialog: credits and their price in cents.
    /// </summary>
    public static List<PurchasePackage> PurchasePackages { get; } = new List<PurchasePackage>()
    {
        new PurchasePackage() { ProductName = "credits_small", Amount = 10000, Price = 199 },
        new PurchasePackage() { ProductName = "credits_medium", Amount = 30000, Price = 499 },
        new PurchasePackage() { ProductName = "credits_large", Amount = 100000, Price = 999 },
    };

    public static T GetMetricConfig<T>()
    {
        return MetricConfigs.OfType<T>().FirstOrDefault();
    }
}

public class AmplitudeConfig
{
    public string Key { get; set; }
}

public class FlurryConfig
{
    public string Key { get; set; }
}
