using UnityEngine;

public class RateAppFlow : MonoBehaviour
{
    public bool ShouldFireOnLobbyLoad { get; set; }
}
