using UnityEngine;

/// <summary>
/// The marker on a button that has something new.
/// </summary>
public class NotifJewel : MonoBehaviour
{
    public void Trigger()
    {
        gameObject.SetActive(true);
    }
}
