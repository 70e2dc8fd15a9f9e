using UnityEngine;

public class PreLobbyLogic : MonoBehaviour
{
    public const string DISK_BUNDLE_BYTES_NAME = "Bundles.bytes";

    public const string DISK_GAME_BYTES_NAME = "Game.bytes";
}
