using UnityEngine;

public class DooberEmitter : MonoBehaviour
{
    public void Emit(int count, float time, Rect rect)
    {
    }
}
