using System;
using Engine;
using UnityEngine;

/// <summary>
/// The store: a button for each credit package. A paid purchase grants the package's credits and
/// is tracked with its price; an unpaid one grants nothing.
/// </summary>
public class PurchaseDialog : MonoBehaviour
{
    public event EventHandler OnClose;
    public event EventHandler OnPurchaseComplete;

    public GameObject Panel;
    public tk2dUIItem[] BuyButtons;
    public tk2dUIItem CloseButton;
    public tk2dTextMesh StatusText;

    private bool sale;

    private void Awake()
    {
        foreach (tk2dUIItem button in BuyButtons)
        {
            string product = button.name;
            button.OnClick += () => Purchase(product);
        }
        CloseButton.OnClick += () =>
        {
            Panel.SetActive(false);
            if (OnClose != null)
            {
                OnClose(this, EventArgs.Empty);
            }
        };
    }

    /// <summary>
    /// Shows the store; a sale's purchase is tracked with AdManager's sale placement.
    /// </summary>
    public void Open(string placement, bool sale)
    {
        this.sale = sale;
        Panel.SetActive(true);
        Show("Choose a package");
    }

    public void Purchase(string product)
    {
        PurchasePackage package = PlatformConstants.PurchasePackages.Find(p => p.ProductName == product);
        AppStore.Purchase(product, paid =>
        {
            if (!paid)
            {
                Show("The purchase was not completed.");
                return;
            }
            UserManager.Instance.User.GetResource("Credits").Count += package.Amount;
            StatsManager.Instance.TrackPurchase(package.Amount, package.Price);
            StatsManager.Instance.TrackPurchaseVerification(package.Amount, package.Price, PurchaseVerificationResult.Real, sale);
            UserManager.Instance.Save(true);
            Show("Thank you! " + package.Amount + " credits added.");
            if (OnPurchaseComplete != null)
            {
                OnPurchaseComplete(this, EventArgs.Empty);
            }
        });
    }

    /// <summary>
    /// Purchases that the store paid for but the game never granted would be granted here; the
    /// store has none.
    /// </summary>
    public void ConsumeLeftoverItems()
    {
    }

    private void Show(string status)
    {
        StatusText.text = status;
        StatusText.Commit();
    }
}

public class PurchasePackage
{
    public string ProductName { get; set; }

    /// <summary>
    /// The credits that the package grants.
    /// </summary>
    public double Amount { get; set; }

    /// <summary>
    /// The price in cents.
    /// </summary>
    public double Price { get; set; }
}

public enum PurchaseVerificationResult
{
    Real,
    Fake,
    Unsure
}
