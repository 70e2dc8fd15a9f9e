using UnityEngine;

public class LevelUI : MonoBehaviour
{
    public Transform Diamonds { get; set; }
}
