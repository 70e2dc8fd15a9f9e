/// <summary>
/// Declares five bonus screens as ScreenBehavior subclasses, each with a public Reset whose body is
/// empty and no fields of their own.
/// </summary>
public class DealNoDealBonusView : ScreenBehavior
{
    public void Reset()
    {
    }
}

public class FindPairBonusView : ScreenBehavior
{
    public void Reset()
    {
    }
}

public class HiLoBonusView : ScreenBehavior
{
    public void Reset()
    {
    }
}

public class PickRandomBonusView : ScreenBehavior
{
    public void Reset()
    {
    }
}

public class WheelBonusView : ScreenBehavior
{
    public void Reset()
    {
    }
}
