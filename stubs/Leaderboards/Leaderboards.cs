// Stand-in for the leaderboard service: posting writes a line and keeps the best score posted.
using UnityEngine;

public class Leaderboards
{
    public static Leaderboards instance = new Leaderboards();

    public int BestScore { get; private set; }

    public void AddScoreToLeaderBorad(int score)
    {
        Engine.Log("[leaderboard] score " + score + " posted");
        if (score > BestScore)
            BestScore = score;
    }
}
