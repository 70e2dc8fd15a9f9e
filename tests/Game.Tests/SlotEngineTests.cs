/*
 * Tests the spin engine on tiny machines built from JSON: line runs with wilds, a sticky symbol
 * buff and scatters. Then it spins every configured machine to check that the bet, winnings and
 * experience are booked. Payouts are multiplied by the bet: three A pay 2 × 10 = 20, so 1000 - 10
 * + 20 = 1010.
 */
using System;
using System.Linq;
using System.Text.Json;
using Engine;
using Xunit;

public class SlotEngineTests
{
    /// <summary>
    /// Spins, at a bet of 10 with 1000 credits, a machine of one payline along row 0 whose reels
    /// are the space-separated strips of one-letter symbols given: A and B normal, W wild, H
    /// hidden wild, S scatter. Each strip is as long as the rows, so all of it is shown.
    /// </summary>
    private static Spin SpinOnce(string reels, User user)
    {
        string[] strips = reels.Split(' ');
        // Rows come from the first strip's length, and each strip becomes one reel's array of
        // one-letter symbol names.
        string json = $$"""
            {"Name":"Test","Rows":{{strips[0].Length}},"BetResource":"Credits","StickyPattern":"Buff",
             "Symbols":[{"Name":"A"},{"Name":"B"},{"Name":"W","Type":"Wild"},{"Name":"H","Type":"HiddenWild"},{"Name":"S","Type":"Scatter"}],
             "Reels":[{{string.Join(",", strips.Select(s => "[" + string.Join(",", s.Select(c => "\"" + c + "\"")) + "]"))}}],
             "Paylines":[[0,0,0,0,0]],
             "Payouts":[{"Symbol":"A","Count":3,"Amount":2},{"Symbol":"A","Count":4,"Amount":5},{"Symbol":"S","Count":3,"Amount":3}]}
            """;
        user.GetResource("Credits").Count = 1000;
        // Credits are set to 1000 just before the spin, so expected balances start from there.
        return new SlotMachine() { Config = JsonSerializer.Deserialize<SlotMachineConfig>(json) }.Spin(user, 10);
    }

    [Theory]
    [InlineData("A A A B B", 3, 1010)]
    [InlineData("A W A A B", 4, 1040)]
    [InlineData("H A A B A", 3, 1010)]
    [InlineData("A B A A A", 0, 990)]
    public void ALinePaysItsRunFromTheLeftWithWildsStandingIn(string reels, int paid, double credits)
    {
        Fresh.Start();
        User user = new User();

        // A W A A B: the wild makes a run of 4, paying 5 × 10 = 50. H A A B A: the hidden wild
        // leads a run of 3. A B A A A: the B breaks the run at the second reel, so only the bet of
        // 10 is lost.
        Spin spin = SpinOnce(reels, user);

        Assert.Equal(paid, spin.Result.Winnings.OfType<WinningLine>().Sum(w => w.Payout.Count));
        Assert.Equal(credits, user.Credits);
    }

    [Fact]
    public void AStickyBuffsSymbolStandsAtItsPlaceAndPays()
    {
        Fresh.Start();
        User user = new User();
        // The W is held at reel 1, row 0 until DateTime.MaxValue, so it never ends; it replaces
        // the B there, and A W A pays 3.
        user.BuffManager.Buffs.Add(new StickySymbolBuff() { Symbol = "W", Reel = 1, Row = 0, End = DateTime.MaxValue });

        Spin spin = SpinOnce("A B A B B", user);

        Assert.Equal("W", spin.Result.Grid[1, 0].Name);
        Assert.Equal(3, Assert.Single(spin.Result.Winnings).Payout.Count);
        Assert.Equal(1010, user.Credits);
    }

    [Fact]
    public void ThreeScattersAnywherePay()
    {
        Fresh.Start();
        User user = new User();

        // Three-row reels with one S each on rows 0, 1 and 2; none lines up on the row-0 payline,
        // yet together they pay 3 × 10 = 30 as the only winning.
        Spin spin = SpinOnce("SAA BBB ASA BBB AAS", user);

        Winning scatter = Assert.Single(spin.Result.Winnings);
        Assert.IsType<WinningScatter>(scatter);
        Assert.Equal(3, scatter.Symbols.Count);
        Assert.Equal(1020, user.Credits);
    }

    [Fact]
    public void EachMachineSpinTakesTheBetAndGrantsTheWinnings()
    {
        Fresh.Start();
        // A fixed seed makes the run repeatable: 200 spins at 25 on each of the four machines.
        SlotMachine.Random = new Random(7);
        User user = new User();
        Assert.Equal(new[] { "GoldRush", "ChineseGarden", "PharaohsTomb", "LuckySevens" }, GameConfig.Instance.Machines.Select(m => m.Name));

        foreach (SlotMachineConfig config in GameConfig.Instance.Machines)
        {
            Assert.All(config.Payouts, p => Assert.NotNull(p.Symbol));
            SlotMachine machine = new SlotMachine() { Config = config };
            for (int i = 0; i < 200; i++)
            {
                // Credits are reset to 1000 before each spin so that every check compares against
                // the same start.
                user.GetResource("Credits").Count = 1000;
                double exp = user.Exp;
                double freeSpins = user.GetResource("FreeSpin").Count;

                Spin spin = machine.Spin(user, 25);

                // Compared to 6 decimal places, since sums of doubles may differ in the last
                // digits.
                Assert.Equal(1000 - 25 + spin.AllWinnings().SumResource("Credits"), user.Credits, 6);
                Assert.Equal(exp + spin.Result.SpinExp + spin.AllWinnings().SumResource("Exp"), user.Exp, 6);
                // Free spins won are added, and Spin itself does not spend any.
                Assert.Equal(freeSpins + spin.AllWinnings().SumResource("FreeSpin"), user.GetResource("FreeSpin").Count);
            }
        }
        // With this seed, the 800 spins win at least one bonus and one free spin.
        Assert.True(user.GetResource("Bonus").Count > 0 && user.GetResource("FreeSpin").Count > 0);
    }
}
