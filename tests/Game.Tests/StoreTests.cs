/*
 * Checks the store flow and purchase analytics by tapping through a purchase with the app store
 * set to paid or unpaid. It also calls the stats manager's verification tracking directly and
 * exercises the rate-app prompt on the game logic. Assertions read the credit balance, the payer
 * flag, the view text and the event strings recorded by Amplitude and Adjust.
 */
using System.Linq;
using Engine;
using Xunit;

public class StoreTests
{
    [Fact]
    public void APaidPurchaseGrantsItsCreditsAndTracksItsRevenue()
    {
        Fresh.StartGame();
        AppStore.SetPaid(true);

        UnityEngine.Player.Tap("PurchaseButton");
        UnityEngine.Player.Tap("credits_small");

        // credits_small adds 10,000 to the starting 2,500, which the unpaid test shows unchanged.
        Assert.Equal(12500, UserManager.Instance.User.Credits);
        Assert.Contains(Amplitude.Events, e => e.StartsWith("logEvent purchase {"));
        Assert.Contains(Amplitude.Events, e => e.StartsWith("logEvent purchase_verified {"));
        // The same price is logged to Amplitude in currency units as 1.99 and to Adjust as 199.
        Assert.Contains("logRevenue credits_small 1 1.99", Amplitude.Events);
        Assert.Contains("trackRevenue 199 null null", Adjust.Events);
        Assert.True(UserManager.Instance.User.Stats.PayerStatus);
    }

    [Fact]
    public void AnUnpaidPurchaseGrantsNothing()
    {
        Fresh.StartGame();

        UnityEngine.Player.Tap("PurchaseButton");
        UnityEngine.Player.Tap("credits_large");

        Assert.Equal(2500, UserManager.Instance.User.Credits);
        // The prefix also matches purchase_verified and the other purchase_* names, so no purchase
        // event of any kind may be logged.
        Assert.DoesNotContain(Amplitude.Events, e => e.StartsWith("logEvent purchase"));
        Assert.Contains("text PurchaseStatus: The purchase was not completed.", UnityEngine.Player.Look());
    }

    [Theory]
    [InlineData(PurchaseVerificationResult.Fake, "purchase_invalid")]
    [InlineData(PurchaseVerificationResult.Unsure, "purchase_unsure")]
    public void AnUnverifiedPurchaseCarriesNoRevenue(PurchaseVerificationResult result, string name)
    {
        Fresh.Start();
        StatsManager.Instance.SessionStart();
        // Clears any Adjust events recorded so far, so the revenue check below sees only what the
        // verification call logs.
        Adjust.Events.Clear();

        // The 10000 credits and 199 match the credits_small purchase above; a Fake or Unsure
        // result must log its own event but no revenue.
        StatsManager.Instance.TrackPurchaseVerification(10000, 199, result);

        Assert.Contains(Amplitude.Events, e => e.StartsWith("logEvent " + name + " {"));
        Assert.DoesNotContain(Amplitude.Events, e => e.StartsWith("logRevenue"));
        Assert.DoesNotContain(Adjust.Events, e => e.StartsWith("trackRevenue"));
    }

    [Fact]
    public void TheRatingPromptFiresOnceOnABigWin()
    {
        GameLogic logic = Fresh.StartMachine("GoldRush");

        // A win of 5 is too small to prompt and 25 prompts, but after RateLater even a win of 40
        // does not prompt again.
        Assert.False(logic.TryRateAppFlow(5));
        Assert.True(logic.TryRateAppFlow(25));
        Assert.Contains("dialog RateDialog", UnityEngine.Player.Look());
        UnityEngine.Player.Tap("RateLater");
        Assert.False(logic.TryRateAppFlow(40));
        Assert.DoesNotContain("dialog RateDialog", UnityEngine.Player.Look());
    }
}
