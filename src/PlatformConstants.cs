using System.Collections.Generic;

public static class PlatformConstants
{
    public const string GAME_VERSION = "1.0";

    public const string HIGHEST_WIN_LEADERBOARD_NAME = "HighestWin";

    public const string S3_BASE = "";

    public static AmplitudeConfig AmplitudeConfig { get; set; }

    public static List<PurchasePackage> PurchasePackages { get; set; }

    public static T GetMetricConfig<T>()
    {
        return default;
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
