/*
 * Keeps the user's play and purchase tallies, plus running credit totals per source: one map for
 * credits coming in and one for credits going out. TrackInflow and TrackOutflow add an amount to
 * the total kept under the source's name.
 */
using System;
using System.Collections.Generic;

namespace Engine
{
    public class Stats
    {
        public bool HasSpunOnceThisSession { get; set; }
        public bool PayerStatus { get; set; }
        public bool SessionDataFlushed { get; set; }
        public DateTime? InstallDate { get; set; }
        public DateTime? LastPlayed { get; set; }
        public DateTime? LastPlayedDay { get; set; }
        public DateTime? LastPossibleSessionEnd { get; set; }
        public DateTime? LastPurchase { get; set; }
        public Dictionary<string, double> CreditInflow { get; set; } = new Dictionary<string, double>();
        public Dictionary<string, double> CreditOutflow { get; set; } = new Dictionary<string, double>();
        public double FirstPurchasePrice { get; set; }
        public double SumBets { get; set; }
        public double SumPurchases { get; set; }
        public int BetCount { get; set; }
        public int SpinCount { get; set; }
        public int TotalTransactions { get; set; }
        /// <summary>
        /// Nullable, so having no value can be told apart from a real level.
        /// </summary>
        public int? FirstPurchaseLevel { get; set; }
        public int? FirstPurchaseTenure { get; set; }

        public void TrackInflow(string source, double amount)
        {
            double total;
            // A source not seen before leaves total at 0, so the first call stores the amount
            // itself. For example, TrackInflow("Spin", 50) then TrackInflow("Spin", 20) leaves 70.
            CreditInflow.TryGetValue(source, out total);
            CreditInflow[source] = total + amount;
        }

        public void TrackOutflow(string source, double amount)
        {
            double total;
            // Same accumulation as the inflow map; a negative amount lowers the total.
            CreditOutflow.TryGetValue(source, out total);
            CreditOutflow[source] = total + amount;
        }
    }
}
