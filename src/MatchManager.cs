/*
 * Works out the next match's targets from a win count kept in PlayerPrefs under "TotalMatchWon".
 * The run target grows by 3 per win, and the ball allowance shrinks in steps as wins rise;
 * MatchWon adds one to the count.
 */
using UnityEngine;

[System.Serializable]
public class MatchManager
{
    int matchesWon;
    int startingScore = 20;

    public MatchStats GetNextMatchStats()
    {
        matchesWon = GetTotalMatchWon();
        MatchStats temp = new MatchStats();

        // For example, 10 wins give 20 + 30 = 50 runs, and the under-12 branch then allows 50 / 4
        // = 12 balls, since integer division drops the remainder.
        temp.scoreNeeded = startingScore + matchesWon * 3;

        // The target passes 250 from 77 wins on (20 + 231 = 251); after that it is a random int
        // from 175 to 249, because the int Random.Range excludes its upper bound.
        if (temp.scoreNeeded > 250){
            temp.scoreNeeded = Random.Range(175, 250);
        }

        if (matchesWon < 3)
        {
            temp.ballsRemaining = temp.scoreNeeded * 2;
        }
        else if (matchesWon < 5)
        {
            temp.ballsRemaining = (int)(temp.scoreNeeded * 1.5f);
        }
        else if (matchesWon < 7)
        {
            temp.ballsRemaining = temp.scoreNeeded;
        }
        else if (matchesWon < 9)
        {
            temp.ballsRemaining = temp.scoreNeeded / 2;
        }
        else if (matchesWon < 12)
        {
            temp.ballsRemaining = temp.scoreNeeded / 4;
        }
        else
        {
            temp.ballsRemaining = temp.scoreNeeded / 5;
        }

        return temp;
    }

    public int GetTotalMatchWon()
    {
        return PlayerPrefs.GetInt("TotalMatchWon", 0);
    }

    public void MatchWon()
    {
        PlayerPrefs.SetInt("TotalMatchWon", GetTotalMatchWon() + 1);
    }
}


[System.Serializable]
public class MatchStats
{
    public int scoreNeeded = 10;
    public int wicketsRemaining = 1;
    public int ballsRemaining = 100;
}
