/// <summary>
/// An enum of two stat targets, All and NoFlurry, with no behaviour.
/// </summary>
public enum StatTarget
{
    All,
    NoFlurry
}
