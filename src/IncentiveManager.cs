using System.Collections.Generic;
using Engine;

public class IncentiveManager
{
    public List<Incentive> CollectRewards()
    {
        return default;
    }

    public static IncentiveManager Instance { get; set; }

    public void FlushAndCreateDailyBonusIncentive()
    {
    }

    public void FlushAndCreateNoonIncentive()
    {
    }

    public void RefreshIncentives()
    {
    }
}
