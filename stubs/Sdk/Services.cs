// Stand-ins for the services that the game sells and advertises through, which can't be had here:
// the ad network (interstitials, watch-to-earn videos, the offer wall), the app store's billing and
// the games service's leaderboards. Each call is recorded in the class's Events list and printed.
using System;
using System.Collections.Generic;

/// <summary>
/// Stand-in for the ad network: no ad is ever ready, the offer wall has no offers and there are
/// no points to redeem.
/// </summary>
public static class AdNetwork
{
    public static readonly List<string> Events = new List<string>();

    public static bool IsReady(string placement) => false;

    public static int RedeemPoints() => 0;

    public static void ShowOfferWall() => SdkLog.Record(Events, "AdNetwork", "ShowOfferWall", "no offers");

    public static void LogEvent(string name, string placement) => SdkLog.Record(Events, "AdNetwork", "LogEvent", name, placement);

    public static void TrackPurchase(string product, double price) => SdkLog.Record(Events, "AdNetwork", "TrackPurchase", product, price);
}

/// <summary>
/// Stand-in for the app store's billing: every purchase comes back unpaid. Only a test's own call
/// to SetPaid makes the store answer paid.
/// </summary>
public static class AppStore
{
    public static readonly List<string> Events = new List<string>();

    private static bool paid;

    public static void SetPaid(bool value) => paid = value;

    public static void Purchase(string product, Action<bool> answer)
    {
        SdkLog.Record(Events, "AppStore", "Purchase", product, paid ? "paid" : "unpaid");
        answer(paid);
    }
}

/// <summary>
/// Stand-in for the games service: available, but never signed in; it keeps the scores it is given.
/// </summary>
public static class GamesService
{
    public static readonly List<string> Events = new List<string>();

    public static bool IsAvailable => true;

    public static void SignIn() => SdkLog.Record(Events, "GamesService", "SignIn", "not signed in");

    public static void ShowLeaderboard(string board) => SdkLog.Record(Events, "GamesService", "ShowLeaderboard", board);

    public static void ReportScore(string board, int score) => SdkLog.Record(Events, "GamesService", "ReportScore", board, score);
}
