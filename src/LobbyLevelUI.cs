using Engine;
using UnityEngine;

/// <summary>
/// The lobby's level and experience.
/// </summary>
public class LobbyLevelUI : MonoBehaviour
{
    public tk2dTextMesh LevelText;
    public tk2dTextMesh ExpText;

    private double exp;

    /// <summary>
    /// Shows the user's level and this experience against the next level's.
    /// </summary>
    public double Exp
    {
        get
        {
            return exp;
        }
        set
        {
            exp = value;
            int level = UserManager.Instance.User.Level.LevelNum;
            Level next = GameConfig.Instance.Levels.Find(l => l.LevelNum == level + 1);
            LevelText.text = "Level " + level;
            LevelText.Commit();
            ExpText.text = next == null ? exp.ToString() : exp + " / " + next.Exp;
            ExpText.Commit();
        }
    }
}
