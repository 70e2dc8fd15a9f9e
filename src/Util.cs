public static class Util
{
    public static string GetPromoPlatform()
    {
        return default;
    }
}
