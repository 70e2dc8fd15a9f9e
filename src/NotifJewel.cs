using UnityEngine;

public class NotifJewel : MonoBehaviour
{
    public void Trigger()
    {
    }
}
