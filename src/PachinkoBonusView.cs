using UnityEngine;

public class PachinkoBonusView : ScreenBehavior
{
    public void BucketHit(PachinkoBall pachinkoBall, PachinkoBucketArea pachinkoBucketArea)
    {
    }

    public void PegHit(PachinkoBall pachinkoBall, PachinkoPeg pachinkoPeg)
    {
    }

    public void Reset()
    {
    }
}

public class PachinkoPeg : MonoBehaviour
{
}

public class PachinkoBucketArea : MonoBehaviour
{
}

public class PachinkoHitSound : MonoBehaviour
{
    public void Hit(bool flag)
    {
    }
}
