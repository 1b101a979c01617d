// Stand-in for the online game service this script is named for (cloud saves and leaderboards),
// written for this build: the progress is kept in PlayerPrefs and scores go to Social.ReportScore.
using UnityEngine;

/// <summary>
/// Keeps the player's progress: loads CloudVariables.importantValues when the game starts, saves
/// them, and reports scores to the leaderboards.
/// </summary>
public class GooglePlayGamesScript : MonoBehaviour
{
    public static GooglePlayGamesScript Instance;

    public string saveName = "StarsInLevels";

    /// <summary>
    /// Ten values, zeros where nothing was saved.
    /// </summary>
    void Awake()
    {
        Instance = this;
        CloudVariables.importantValues = new int[10];
        if (PlayerPrefs.HasKey(saveName))
        {
            string[] saved = PlayerPrefs.GetString(saveName).Split(',');
            for (int i = 0; i < saved.Length && i < 10; i++)
            {
                CloudVariables.importantValues[i] = int.Parse(saved[i]);
            }
        }
    }

    public void SaveData()
    {
        PlayerPrefs.SetString(saveName, string.Join(",", CloudVariables.importantValues));
        PlayerPrefs.Save();
    }

    public static void AddScoreToLeaderBoard(string leaderboardId, long score)
    {
        Social.ReportScore(score, leaderboardId, success => { });
    }
}
