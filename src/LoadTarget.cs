using UnityEngine;

/// <summary>
/// Carries the machine to load from the lobby into the Slot scene.
/// </summary>
public class LoadTarget : MonoBehaviour
{
    public string LoadType;

    public string MachineName;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
