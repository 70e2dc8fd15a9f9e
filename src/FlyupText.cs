using UnityEngine;

public class FlyupText : MonoBehaviour
{
    public void Fire(string name, Vector3 vector3)
    {
    }
}
