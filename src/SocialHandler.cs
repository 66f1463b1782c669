/*
 * Sends a score to the platform leaderboard "kills" through Unity's Social API and logs a line
 * only when the report fails.
 */
using UnityEngine;

/// <summary>
/// Reports to the platform's leaderboard.
/// </summary>
public static class SocialHandler {

    public const string LEADERBOARD_ID = "kills";

    public static void ReportScore(int score) {
        Social.ReportScore(score, LEADERBOARD_ID, success => {
            if (!success) {
                Debug.Log("Score not reported");
            }
        });
    }
}
