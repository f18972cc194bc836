using UnityEngine;

/// <summary>
/// Reports scores to the social platform's leaderboards, whose ids are set in the scene, and opens
/// the leaderboard view.
/// </summary>
public class LeaderboardEngine : MonoBehaviour {

    public string[] leaderboardIds;

    public void SubmitToLeaderboard(int score, int board)
    {
        Social.ReportScore(score, leaderboardIds[board], success =>
        {
            Debug.Log(success ? "Score reported" : "Score not reported");
        });
    }

    public void ShowLeaderboard(int board)
    {
        Social.ShowLeaderboardUI();
    }
}
