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
    /// <summary>
    /// The first descendant of that name, searched depth first, inactive ones included.
    /// </summary>
    public static Transform FindChildIncludingDeactivated(this Transform transform, string name)
    {
        for (int i = 0; i < transform.GetChildCount(); i++)
        {
            Transform child = transform.GetChild(i);
            Transform found = child.name == name ? child : child.FindChildIncludingDeactivated(name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
