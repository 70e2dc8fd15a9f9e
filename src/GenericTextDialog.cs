using System;
using UnityEngine;

public class GenericTextDialog : MonoBehaviour
{
    public void Show(string name, Action action)
    {
    }
}
