using System;

public class AdManager
{
    public event Action<float> OnCreditsRedeemed;

    public event Action<string> OnSaleClicked;

    public bool EligableForWatchToEarn()
    {
        return default;
    }

    public bool HasFullScreenAdReady { get; set; }

    public bool LoadedLobbyOnce { get; set; }

    public bool WaitingForPostBonusAd { get; set; }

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

    public string LastSalePlacement { get; set; }

    public void LogEvent(string name, string name2)
    {
    }

    public void RedeemPoints()
    {
    }

    public void ShowOfferWall()
    {
    }

    public void TrackPurchase(string name, double amount)
    {
    }

    public void TriggerAdHook(string name)
    {
    }
}
