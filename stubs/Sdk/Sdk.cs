// Stand-in for the analytics, social and notification SDKs (Flurry, Amplitude, Adjust, Facebook, ELAN):
// each call is recorded in the class's Events list and printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

static class SdkLog
{
    internal static void Record(List<string> events, string sdk, string method, params object[] args)
    {
        string line = method;
        foreach (object arg in args)
        {
            line += " " + Format(arg);
        }
        events.Add(line);
        Player.Print("[" + sdk + "] " + line);
    }

    static string Format(object value)
    {
        if (value is IDictionary dictionary)
        {
            var pairs = new List<string>();
            foreach (DictionaryEntry entry in dictionary)
            {
                pairs.Add(entry.Key + "=" + Format(entry.Value));
            }
            return "{" + string.Join(", ", pairs) + "}";
        }
        return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
    }
}

public static class FlurryAndroid
{
    public static readonly List<string> Events = new List<string>();

    public static void setContinueSessionMillis(long millis) => SdkLog.Record(Events, "FlurryAndroid", "setContinueSessionMillis", millis);

    public static void onStartSession(string apiKey, bool initializeIap, bool useTestAds) => SdkLog.Record(Events, "FlurryAndroid", "onStartSession", apiKey, initializeIap, useTestAds);

    public static void logEvent(string eventName, Dictionary<string, string> parameters, bool timed) => SdkLog.Record(Events, "FlurryAndroid", "logEvent", eventName, parameters, timed);

    public static void endTimedEvent(string eventName) => SdkLog.Record(Events, "FlurryAndroid", "endTimedEvent", eventName);
}

public class Amplitude
{
    public static readonly List<string> Events = new List<string>();

    public static Amplitude Instance { get; } = new Amplitude();

    public bool logging { get; set; }

    public void init(string apiKey, string userId) => SdkLog.Record(Events, "Amplitude", "init", apiKey, userId);

    public void startSession() => SdkLog.Record(Events, "Amplitude", "startSession");

    public void endSession() => SdkLog.Record(Events, "Amplitude", "endSession");

    public void logEvent(string eventName, Dictionary<string, object> properties) => SdkLog.Record(Events, "Amplitude", "logEvent", eventName, properties);

    public void logRevenue(string productId, int quantity, double price) => SdkLog.Record(Events, "Amplitude", "logRevenue", productId, quantity, price);

    public static Dictionary<string, object> UserProperties { get; private set; }

    public void setUserProperties(Dictionary<string, object> properties) => UserProperties = properties;
}

public static class Adjust
{
    public static readonly List<string> Events = new List<string>();

    public static void trackEvent(string eventToken, Dictionary<string, string> parameters) => SdkLog.Record(Events, "Adjust", "trackEvent", eventToken, parameters);

    public static void trackRevenue(double cents, string eventToken, Dictionary<string, string> parameters) => SdkLog.Record(Events, "Adjust", "trackRevenue", cents, eventToken, parameters);
}

public static class FB
{
    public static readonly List<string> Events = new List<string>();

    /// <summary>
    /// This is always false in this stub, while the Facebook SDK reports whether a user is actually
    /// logged in, so code that needs a login never runs here.
    /// </summary>
    public static bool IsLoggedIn => false;

    public static class AppEvents
    {
        public static void LogPurchase(float amount, string currency, Dictionary<string, object> parameters) => SdkLog.Record(Events, "FB", "LogPurchase", amount, currency, parameters);
    }
}

public static class ELANManager
{
    public static readonly List<string> Events = new List<string>();

    public static int NotifID = -1;

    public static int GetNotifID()
    {
        SdkLog.Record(Events, "ELANManager", "GetNotifID");
        return NotifID;
    }

    public static void ClearNotifID()
    {
        SdkLog.Record(Events, "ELANManager", "ClearNotifID");
        NotifID = -1;
    }

    // The notifications handed to the device and not cancelled: each one's title and due time.
    public static readonly List<(string title, DateTime due)> Notifications = new List<(string, DateTime)>();

    public static void CancelAllNotifications()
    {
        SdkLog.Record(Events, "ELANManager", "CancelAllNotifications");
        Notifications.Clear();
    }

    public static void ScheduleNotification(string title, DateTime due)
    {
        SdkLog.Record(Events, "ELANManager", "ScheduleNotification", title, due);
        Notifications.Add((title, due));
    }
}
