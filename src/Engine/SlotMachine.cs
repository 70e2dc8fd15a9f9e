using System;
using System.Collections.Generic;
using System.Linq;

namespace Engine
{
    /// <summary>
    /// Spins a machine of the config for a user: lines pay a run of one symbol from the left reel
    /// (wilds and hidden wilds stand for any normal symbol); scatters, bonus and free-spin symbols
    /// pay by their count anywhere; each Exp symbol pays on its own.
    /// </summary>
    public class SlotMachine
    {
        /// <summary>
        /// Where the reels' stops come from; tests seed it.
        /// </summary>
        public static Random Random { get; set; } = new Random();

        public SlotMachineConfig Config { get; set; }

        /// <summary>
        /// A free spin costs one of the user's free spins and pays as the bet would.
        /// </summary>
        public bool FreeSpins { get; set; }

        public bool CanSpin(double bet, User user)
        {
            return FreeSpins ? user.GetResource("FreeSpin").Count >= 1 : user.GetResource(Config.BetResource).Count >= bet;
        }

        /// <summary>
        /// Takes the bet, stops the reels at random, holds the sticky buffs' symbols in their places
        /// when the config has a StickyPattern, and grants the winnings and the spin's experience.
        /// </summary>
        public Spin Spin(User user, double bet)
        {
            user.GetResource(FreeSpins ? "FreeSpin" : Config.BetResource).Count -= FreeSpins ? 1 : bet;

            int reels = Config.Reels.Count;
            SpinResult result = new SpinResult() { Grid = new Symbol[reels, Config.Rows], SpinExp = Config.ExpPerBet * bet };
            List<SymbolWithPosition> shown = new List<SymbolWithPosition>();
            List<StickySymbolBuff> stickies = string.IsNullOrEmpty(Config.StickyPattern) ? new List<StickySymbolBuff>()
                : user.BuffManager.GetValidActiveBuffs(Config.Name, Config.BetResource).OfType<StickySymbolBuff>().ToList();
            for (int x = 0; x < reels; x++)
            {
                List<string> strip = Config.Reels[x];
                int stop = Random.Next(strip.Count);
                result.PositionShifts.Add(0);
                for (int y = 0; y < Config.Rows; y++)
                {
                    StickySymbolBuff sticky = stickies.Find(s => s.Reel == x && s.Row == y);
                    result.Grid[x, y] = Config.GetSymbol(sticky != null ? sticky.Symbol : strip[(stop + y) % strip.Count]);
                    shown.Add(new SymbolWithPosition() { x = x, y = y, Symbol = result.Grid[x, y] });
                }
            }

            List<Winning> winnings = new List<Winning>();
            foreach (int[] payline in Config.Paylines)
            {
                List<SymbolWithPosition> line = shown.FindAll(s => payline[s.x] == s.y);
                Symbol symbol = (line.Find(s => !s.Symbol.IsWild) ?? line[0]).Symbol;
                if (symbol.Type == "Normal" || symbol.IsWild)
                {
                    Payout payout = GetPayout(symbol, line.TakeWhile(s => s.Symbol == symbol || s.Symbol.IsWild).Count());
                    if (payout != null)
                    {
                        winnings.Add(new WinningLine() { Payout = payout, Symbols = line });
                    }
                }
            }
            foreach (Symbol symbol in Config.Symbols)
            {
                List<SymbolWithPosition> landed = shown.FindAll(s => s.Symbol == symbol);
                if (symbol.Type == "Exp")
                {
                    Payout payout = GetPayout(symbol, 1);
                    if (payout != null)
                    {
                        winnings.AddRange(landed.Select(s => new WinningIndependantScatter() { Payout = payout, Symbols = { s } }));
                    }
                }
                else if (symbol.Type == "Scatter" || symbol.Type == "Bonus" || symbol.Type == "FreeSpin")
                {
                    Payout payout = GetPayout(symbol, landed.Count);
                    if (payout != null)
                    {
                        winnings.Add(symbol.Type == "Scatter" ? new WinningScatter() { Payout = payout, Symbols = landed } : new BonusWinning() { Payout = payout, Symbols = landed });
                    }
                }
            }
            result.Winnings = winnings.OrderByDescending(w => w.Payout.RewardType == "Credits").ThenByDescending(w => w.Payout.Amount).ToList();

            Spin spin = new Spin() { BetAmount = bet, Result = result };
            foreach (Resource won in spin.AllWinnings())
            {
                user.GetResource(won.Name).Count += won.Count;
            }
            user.GetResource("Exp").Count += result.SpinExp;
            return spin;
        }

        /// <summary>
        /// The symbol's payout of the highest Count not above count, or null.
        /// </summary>
        private Payout GetPayout(Symbol symbol, int count)
        {
            return Config.Payouts.Where(p => p.Symbol == symbol && p.Count <= count).OrderByDescending(p => p.Count).FirstOrDefault();
        }
    }
}
