using System.Collections;
using System.IO;
using Engine;
using UnityEngine;

/// <summary>
/// The first scene's logic: loads the game config, the bundle config and the user, starts the
/// analytics session and the current lobby's background, then opens the lobby. What is loaded
/// stays loaded when the game comes back to this scene.
/// </summary>
public class PreLobbyLogic : MonoBehaviour
{
    public const string DISK_GAME_BYTES_NAME = "Game.bytes";
    public const string DISK_BUNDLE_BYTES_NAME = "Bundles.bytes";

    public tk2dSpriteCollectionData LobbyCards;

    private static bool sessionStarted;

    private IEnumerator Start()
    {
        if (!GameConfig.Instance.Loaded)
        {
            GameConfig.Instance.LoadConfig(Load(DISK_GAME_BYTES_NAME, "Game"));
        }
        User user = UserManager.Instance.User;
        if (user.LastBundleConfig == null)
        {
            user.LastBundleConfig = new BundleConfig(Load(DISK_BUNDLE_BYTES_NAME, "Bundles"));
        }
        if (LobbyLogic.LobbyCardData == null)
        {
            LobbyLogic.LobbyCardData = LobbyCards;
        }
        if (!sessionStarted)
        {
            sessionStarted = true;
            StatsManager.Instance.Init();
            StatsManager.Instance.SessionStart();
            StatsManager.Instance.SendSocialData();
        }
        LobbyConfig lobby = user.LastBundleConfig.GetLobbyConfig(user.CurrentLobby);
        if (lobby != null && lobby.IsRemote && LobbyLogic.LobbyBG == null)
        {
            LobbyLoader loader = new LobbyLoader(lobby);
            yield return StartCoroutine(loader.Load());
            LobbyLogic.LobbyBG = loader.LobbyBG;
        }
        Application.LoadLevel("Lobby1");
    }

    /// <summary>
    /// The copy saved in the data folder, else the one shipped in Resources.
    /// </summary>
    private static Stream Load(string diskName, string resourceName)
    {
        string path = Path.Combine(Application.persistentDataPath, diskName);
        if (File.Exists(path))
        {
            return new MemoryStream(File.ReadAllBytes(path));
        }
        return new MemoryStream((Resources.Load(resourceName) as TextAsset).bytes);
    }
}
