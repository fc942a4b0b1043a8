/*
 * Checks the game's start-up. A first start draws an eight-team quarterfinal for the unlocked
 * first tournament that includes the player's team, saves it, and opens team selection. A second
 * start, after a team pick, muting the music and adding coins, restores the same draw and coins
 * and plays no music.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LaunchTests : SceneTest
{
    [Fact]
    public void FirstStartDrawsTheFirstTournamentAndShowsTheTeamPanel()
    {
        var tour = GameManager._instance.GetTourByIndex(0);
        Assert.True(tour.isUnLocked);
        var teams = tour.quaterfinal.totalMatchesInPool.SelectMany(m => new[] { m.teamA.index, m.teamB.index }).ToList();
        Assert.Equal(8, teams.Distinct().Count());
        Assert.Contains(GameManager._instance.GetSelectedTeamIndex(), teams);
        Assert.Contains("\"isUnLocked\":true", PlayerPrefs.GetString("TournamentInfo"));
        Assert.True(GameManager._instance.IsEraUnlocked(0));
        Assert.True(IsActive("TeamSelectionPanel"));
        Assert.False(IsActive("TeamCloseButton"));
        Assert.Equal(20, Object.FindObjectsOfType<SingleStaircase>().Length);
        Assert.Equal("0", TextOf("CoinText"));
        Assert.Contains("[sound] bgMusic", lines);
    }

    [Fact]
    public void ReturningStartLoadsTheSavedTournamentsAndMutedMusic()
    {
        Run("press TeamCard3", "press MusicOnButton", "press Add100CoinsButton");
        // The quarterfinal's team indices in match order, kept so the restarted game can be
        // compared pair by pair.
        var drawn = Draw();
        lines.Clear();
        // Restarts with PlayerPrefs kept. Since lines was just cleared, the missing bgMusic line
        // refers to this start alone.
        Program.Start(null);
        Assert.Equal(drawn, Draw());
        Assert.False(IsActive("TeamSelectionPanel"));
        Assert.Equal("100", TextOf("CoinText"));
        Assert.DoesNotContain("[sound] bgMusic", lines);
        Assert.True(IsActive("MusicOffButton"));
    }

    static int[] Draw() => GameManager._instance.GetTourByIndex(0).quaterfinal.totalMatchesInPool.SelectMany(m => new[] { m.teamA.index, m.teamB.index }).ToArray();
}
