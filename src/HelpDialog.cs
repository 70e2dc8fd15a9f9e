using System;
using UnityEngine;

public class HelpDialog : MonoBehaviour
{
    public event Action OnPlayClicked;
}
