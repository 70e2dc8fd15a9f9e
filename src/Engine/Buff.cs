using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Engine
{
    /// <summary>
    /// A timed advantage on the user, for one machine and bet resource or (when null) for all.
    /// </summary>
    [JsonDerivedType(typeof(Buff), "Buff")]
    [JsonDerivedType(typeof(StickySymbolBuff), "Sticky")]
    [JsonDerivedType(typeof(MeltingStickySymbolBuff), "Melting")]
    public class Buff
    {
        public string Machine { get; set; }
        public string BetResource { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }

    /// <summary>
    /// Holds Symbol (a symbol's name) at Reel and Row, counted from 0, on the machines whose
    /// config has a StickyPattern.
    /// </summary>
    public class StickySymbolBuff : Buff
    {
        public string Symbol { get; set; }
        public int Reel { get; set; }
        public int Row { get; set; }
        public bool Animated { get; set; }
    }

    public class MeltingStickySymbolBuff : Buff
    {
    }

    public class BuffManager
    {
        public List<Buff> Buffs { get; set; } = new List<Buff>();

        public List<Buff> GetValidActiveBuffs(string machine, string betResource)
        {
            DateTime now = DateTime.UtcNow;
            return Buffs.FindAll(b => b.Start <= now && now < b.End
                && (b.Machine == null || b.Machine == machine)
                && (b.BetResource == null || b.BetResource == betResource));
        }
    }
}
