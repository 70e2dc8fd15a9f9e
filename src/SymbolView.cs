using UnityEngine;
using Engine;

/// <summary>
/// One symbol on a reel. The experience symbol shows what it is worth at the current bet.
/// </summary>
public class SymbolView : MonoBehaviour
{
    public tk2dSprite Sprite;
    public tk2dTextMesh ValueText;

    private Symbol symbol;
    private Symbol swappedSymbol;

    public int CurrentReelIndex { get; set; }

    /// <summary>
    /// The row of the sticky that this view shows; -1 when it shows none.
    /// </summary>
    public int CurrentStickyPos { get; set; } = -1;
    public string SymbolBGName { get; set; }
    public int Part { get; private set; }
    public int PartCount { get; private set; }
    public int SwappedPart { get; private set; }
    public int SwappedPartCount { get; private set; }

    public Symbol Symbol
    {
        get
        {
            return symbol;
        }
        set
        {
            symbol = value;
            if (value != null)
            {
                Sprite.SetSprite(value.Name);
            }
            ShowExpValue();
        }
    }

    /// <summary>
    /// The symbol shown in place of Symbol, such as the wild that a hidden wild turns into.
    /// </summary>
    public Symbol SwappedSymbol
    {
        get
        {
            return swappedSymbol;
        }
        set
        {
            swappedSymbol = value;
            if (value != null)
            {
                Sprite.SetSprite(value.Name);
            }
        }
    }

    private void Awake()
    {
        SymbolViewPool.Instance.ExpValueChanged += ShowExpValue;
    }

    private void OnDestroy()
    {
        SymbolViewPool.Instance.ExpValueChanged -= ShowExpValue;
    }

    private void ShowExpValue()
    {
        string value = symbol != null && symbol.Type == "Exp" ? "+" + SymbolViewPool.Instance.ExpValue : "";
        if ((ValueText.text ?? "") != value)
        {
            ValueText.text = value;
            ValueText.Commit();
        }
    }

    /// <summary>
    /// Which part of a symbol that spans several rows this view shows.
    /// </summary>
    public void SetParts(int part, int count)
    {
        Part = part;
        PartCount = count;
    }

    public void SetSwappedParts(int part, int count)
    {
        SwappedPart = part;
        SwappedPartCount = count;
    }
}
