public static class Util
{
    /// <summary>
    /// The platform that cross promotions are chosen for.
    /// </summary>
    public static string GetPromoPlatform()
    {
        return "Android";
    }
}
