using System;
using UnityEngine;

public static class DateTimeExtensions
{
    private static readonly TimeZoneInfo Pacific = TimeZoneInfo.FindSystemTimeZoneById("America/Los_Angeles");

    public static DateTime ConvertToLocal(this DateTime dateTime)
    {
        return dateTime.ToLocalTime();
    }

    /// <summary>
    /// The time in California, where the game's days and weeks are counted.
    /// </summary>
    public static DateTime ToPST(this DateTime dateTime)
    {
        return TimeZoneInfo.ConvertTime(dateTime, Pacific);
    }
}

public static class TransformExtensions
{
    public static Transform FindChildIncludingDeactivated(this Transform transform, string name)
    {
        return default;
    }
}
