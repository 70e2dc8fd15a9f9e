using UnityEngine;
using Engine;

public class SymbolView : MonoBehaviour
{
    public int CurrentReelIndex { get; set; }

    public int CurrentStickyPos { get; set; }

    public string SymbolBGName { get; set; }

    public Symbol SwappedSymbol { get; set; }

    public Symbol Symbol { get; set; }

    public void SetParts(int count, int count2)
    {
    }

    public void SetSwappedParts(int count, int count2)
    {
    }
}
