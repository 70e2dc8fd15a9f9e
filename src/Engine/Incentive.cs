using System;
using System.Collections.Generic;

namespace Engine
{
    /// <summary>
    /// A reward waiting for the user until it is due.
    /// </summary>
    public class Incentive
    {
        public string Type { get; set; }
        public DateTime Due { get; set; }
        public List<Resource> Reward { get; set; } = new List<Resource>();
    }
}
