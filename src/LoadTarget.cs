using UnityEngine;

public class LoadTarget : MonoBehaviour
{
    public string LoadType;

    public string MachineName;
}
