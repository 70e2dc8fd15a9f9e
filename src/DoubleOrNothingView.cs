public class DoubleOrNothingView : ScreenBehavior
{
    public void Reset()
    {
    }
}

public static class DoubleOrNothingExperimentType
{
    public const int NoButton = 1;
}
