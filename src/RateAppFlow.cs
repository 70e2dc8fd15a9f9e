using UnityEngine;

/// <summary>
/// Asks the player, once, to rate the game, right after a win of many times the bet.
/// </summary>
public class RateAppFlow : MonoBehaviour
{
    private const double PromptWinMultiplier = 20;

    public GameObject Dialog;
    public tk2dUIItem RateButton;
    public tk2dUIItem LaterButton;

    public bool ShouldFireOnLobbyLoad { get; set; }

    private void Awake()
    {
        RateButton.OnClick += () =>
        {
            Dialog.SetActive(false);
            Application.OpenURL("market://details?id=com.slots.game");
        };
        LaterButton.OnClick += () => Dialog.SetActive(false);
    }

    /// <summary>
    /// Shows the prompt when the win is big enough and it has never been shown.
    /// </summary>
    public bool TryFire(double winMultiplier)
    {
        Engine.User user = UserManager.Instance.User;
        if (winMultiplier < PromptWinMultiplier || user.Resources.ContainsKey("RatePromptShown"))
        {
            return false;
        }
        user.GetResource("RatePromptShown").Count = 1;
        Dialog.SetActive(true);
        return true;
    }
}
