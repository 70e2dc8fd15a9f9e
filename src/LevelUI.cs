using UnityEngine;

/// <summary>
/// The machine's level display; experience doobers fly to its diamonds.
/// </summary>
public class LevelUI : MonoBehaviour
{
    public Transform Diamonds;
}
