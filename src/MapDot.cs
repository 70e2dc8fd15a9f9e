using UnityEngine;

/// <summary>
/// A dot on the lobby map for a level that opens no machine.
/// </summary>
public class MapDot : MonoBehaviour
{
    public int Level;

    private void Start()
    {
        gameObject.name = "Dot" + Level;
    }
}
