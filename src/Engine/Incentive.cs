using System.Collections.Generic;

namespace Engine
{
    public class Incentive
    {
        public List<Resource> Reward { get; set; }
    }
}
