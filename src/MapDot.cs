using UnityEngine;
using Engine;

public class MapDot : MonoBehaviour
{
    public int Level;
}
