using UnityEngine;

/// <summary>
/// The message of a UserMod. When the lobby asks to be reloaded for the mod's changes, that
/// happens once the player closes the message.
/// </summary>
public class UserModNotif : MonoBehaviour
{
    public tk2dTextMesh Text;
    public tk2dUIItem CloseButton;

    private bool reload;

    private void Awake()
    {
        GameStateMachine.Instance.Lobby.ReloadLobby += () => reload = true;
        CloseButton.OnClick += () =>
        {
            gameObject.SetActive(false);
            if (reload)
            {
                Application.LoadLevel("Lobby1");
            }
        };
    }
}
