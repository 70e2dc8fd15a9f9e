using UnityEngine;

public class UserModNotif : MonoBehaviour
{
    public tk2dTextMesh Text;
}
