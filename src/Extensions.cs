using System;
using UnityEngine;

public static class DateTimeExtensions
{
    public static DateTime ConvertToLocal(this DateTime dateTime)
    {
        return default;
    }

    public static DateTime ToPST(this DateTime dateTime)
    {
        return default;
    }
}

public static class TransformExtensions
{
    public static Transform FindChildIncludingDeactivated(this Transform transform, string name)
    {
        return default;
    }
}
