using System;
using Engine;

/// <summary>
/// The game's side of the ad network: ads at placements, watch-to-earn videos, the offer wall and
/// the credits that it pays out.
/// </summary>
public class AdManager
{
    private static AdManager instance;

    public static AdManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new AdManager();
            }
            return instance;
        }
    }

    public event Action<float> OnCreditsRedeemed;
    public event Action<string> OnSaleClicked;

    public bool LoadedLobbyOnce { get; set; }

    public bool WaitingForPostBonusAd { get; set; }

    public string LastSalePlacement { get; private set; }

    public bool HasFullScreenAdReady
    {
        get
        {
            return AdNetwork.IsReady("video");
        }
    }

    /// <summary>
    /// Players who have paid are not offered videos.
    /// </summary>
    public bool EligableForWatchToEarn()
    {
        return !UserManager.Instance.User.Stats.PayerStatus;
    }

    /// <summary>
    /// Shows the ad of that placement when the network has one ready.
    /// </summary>
    public void TriggerAdHook(string placement)
    {
        if (AdNetwork.IsReady(placement))
        {
            LogEvent("adShown", placement);
        }
    }

    /// <summary>
    /// Grants the credits that the network says the player has earned.
    /// </summary>
    public void RedeemPoints()
    {
        int points = AdNetwork.RedeemPoints();
        if (points <= 0)
        {
            return;
        }
        User user = UserManager.Instance.User;
        user.GetResource("Credits").Count += points;
        user.Stats.TrackInflow("offers", points);
        if (OnCreditsRedeemed != null)
        {
            OnCreditsRedeemed(points);
        }
    }

    public void ShowOfferWall()
    {
        AdNetwork.ShowOfferWall();
    }

    public void LogEvent(string name, string placement)
    {
        AdNetwork.LogEvent(name, placement);
    }

    public void TrackPurchase(string product, double price)
    {
        AdNetwork.TrackPurchase(product, price);
    }
}
