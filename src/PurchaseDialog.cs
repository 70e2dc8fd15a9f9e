using System;
using UnityEngine;

public class PurchaseDialog : MonoBehaviour
{
    public event EventHandler OnClose;

    public event EventHandler OnPurchaseComplete;

    public void ConsumeLeftoverItems()
    {
    }

    public void Open(string name, bool flag)
    {
    }

    public void Purchase(string name)
    {
    }
}

public class PurchasePackage
{
    public double Amount { get; set; }

    public string ProductName { get; set; }

    public double Price { get; set; }
}

public enum PurchaseVerificationResult
{
    Fake,
    Real
}
