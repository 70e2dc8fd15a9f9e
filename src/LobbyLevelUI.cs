using UnityEngine;

public class LobbyLevelUI : MonoBehaviour
{
    public double Exp { get; set; }
}
