using System.Collections.Generic;

namespace Engine
{
    public class Buff
    {
    }

    public class StickySymbolBuff : Buff
    {
        public bool Animated { get; set; }
    }

    public class MeltingStickySymbolBuff : Buff
    {
    }

    public class BuffManager
    {
        public List<Buff> GetValidActiveBuffs(string name, string name2)
        {
            return default;
        }
    }
}
