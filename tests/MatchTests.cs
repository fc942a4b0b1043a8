/*
 * Plays whole matches through the scene harness. A team is picked and a match started, then each
 * ball is settled by HitBox with a run value, where 0 gives an out, or by Miss. After each ball
 * the score, balls, coins, staircases, sounds and panels are checked. The tests cover winning by
 * reaching the target, an out ending the game when no rewarded advert is ready, the five-second
 * revive countdown, the single revive of a match, and the next match's target and balls as read
 * from TotalMatchWon. PlayerPrefs survive Program.Start, so some tests set them and restart first.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MatchTests : SceneTest
{
    public MatchTests() : base(11) { }

    [Fact]
    public void ARoundScoresASixAndGoesOnToTheNextStaircase()
    {
        Run("press TeamCard3", "press PlayButton");
        // No matches won gives a target of 20 from 40 balls, the first row of the table in
        // NextMatchStatsFollowTheWins.
        Assert.Equal("Target:       20\nBalls:        40", TextOf("TargetAndBallsText"));
        Run("press TargetOkButton", "wait 1.5");
        var stairs = GameController._instance.stairManager.totalStaircases;
        var player = GameController._instance.player;
        Assert.Same(stairs[0], player.staircaseToClimb);
        Assert.Same(stairs[1], Enemy.staircaseToClimb);
        // Kept for after the hit. The scored-on enemy is destroyed, which == reports as null for a
        // Unity object, and a new enemy takes the next staircase.
        var tower = Enemy;
        HitBox(6);
        Run("wait 0.5");
        Assert.Contains("[sound] sixAS", lines);
        Assert.Equal("6", TextOf("ScoreText"));
        Assert.Equal("39", TextOf("BallsText"));
        // The coin text must equal the number of coin sounds, so each coin collected logs one
        // sound and adds one. A six is expected to give 6 to 10 coins.
        int coins = lines.Count(l => l == "[sound] coinCollectionSound");
        Assert.InRange(coins, 6, 10);
        Assert.Equal(coins.ToString(), TextOf("CoinText"));
        // The 20 staircases of a fresh scene, as counted in LaunchTests, plus one added for the
        // next step.
        Assert.Equal(21, stairs.Count);
        Assert.True(tower == null);
        Assert.Same(stairs[1], player.staircaseToClimb);
        Assert.Same(stairs[2], Enemy.staircaseToClimb);

        // A miss is an out. The revive panel opens, and neither a ball nor a staircase is used.
        Miss();
        Assert.True(IsActive("RevivePanel"));
        Assert.Equal("39", TextOf("BallsText"));
        Assert.Equal(21, stairs.Count);

        Run("press ReviveButton", "wait 1", "tap");
        // After the revive and a tap, every collider of the bullet fired is a trigger.
        Assert.All(AwaitOne<BulletController>().GetComponentsInChildren<Collider2D>(), c => Assert.True(c.isTrigger));
    }

    [Fact]
    public void ReachingTheTargetWinsTheMatch()
    {
        // 6 + 6 + 6 = 18 falls short of the target of 20, so the won panel stays hidden. The 4
        // then makes 22 and wins.
        StartMatch();
        HitBox(6);
        HitBox(6);
        HitBox(6);
        Run("wait 0.5");
        int coins = GameManager._instance.GetCoinsCount();
        Assert.False(IsActive("WonPanel"));
        HitBox(4);
        Run("wait 0.5");
        // The winning ball alone pays 23 to 30 coins, counted from the total after the third six.
        Assert.InRange(GameManager._instance.GetCoinsCount() - coins, 23, 30);
        Assert.Contains("[sound] matchWonAS", lines);
        Assert.Equal(1, PlayerPrefs.GetInt("TotalMatchesWon"));
        Assert.Equal(1, PlayerPrefs.GetInt("TotalMatchWon"));
        Assert.Contains("[leaderboard] score 1 posted", lines);
        Assert.True(IsActive("RateUsPanel"));
        Assert.Equal(2, PlayerPrefs.GetInt("AchievedLevel"));
        Assert.True(IsActive("WonPanel"));
        Assert.Equal("Conratulations!!! You are qualified for semi finals", TextOf("WonText"));
        Assert.True(GameManager._instance.GetTourByIndex(0).quaterfinal.poolMatchesEnded);

        var controller = GameController._instance;
        // After these presses a new GameController runs. With one win the next match needs 20 + 3
        // × 1 = 23 runs from 2 × 23 = 46 balls, matching the pattern of the table below.
        Run("press RateLaterButton", "press ContinueButton", "press PlayButton");
        Assert.NotSame(controller, GameController._instance);
        Assert.Equal("23", TextOf("TargetText"));
        Assert.Equal("46", TextOf("BallsText"));
    }

    [Fact]
    public void AnOutWithNoAdvertReadyEndsTheGame()
    {
        // The saved best score must reach the game-over panel, because this run scores nothing.
        PlayerPrefs.SetInt("HighScore", 12);
        Program.Start(null);
        // With no rewarded advert ready, an out skips the revive panel.
        AdManager.Instance.RewardedAvailable = false;
        int games = GameManager.gamePlayCounter;
        StartMatch();
        var saved = PlayerPrefs.GetString("TournamentInfo");
        HitBox(0);
        Assert.False(IsActive("RevivePanel"));
        Assert.True(IsActive("GameOverPanel"));
        Assert.Equal("12", TextOf("BestScoreText"));
        Assert.Contains("[sound] matchLostAS", lines);
        Assert.Contains(lines, l => l == "[sound] catchOutAS" || l == "[sound] wicketOutAS");
        Assert.Contains("[sound] gameOverSound", lines);
        // The loss is written back into the saved tournaments, and the player's team is still in
        // the quarterfinal.
        Assert.NotEqual(saved, PlayerPrefs.GetString("TournamentInfo"));
        var team = GameManager._instance.GetSelectedTeamIndex();
        Assert.Contains(GameManager._instance.GetTourByIndex(0).quaterfinal.totalMatchesInPool, m => m.teamA.index == team || m.teamB.index == team);

        Run("press RestartButton", "press PlayButton", "press TargetOkButton");
        HitBox(0);
        // Two games were played here, yet exactly one interstitial line is expected.
        Assert.Equal(games + 2, GameManager.gamePlayCounter);
        Assert.Single(lines, "[ad] interstitial");
    }

    [Fact]
    public void TheReviveCountsDownAndLetsThePlayerPlayOn()
    {
        StartMatch();
        HitBox(0);
        Assert.DoesNotContain("[sound] gameOverSound", lines);
        Assert.False(IsActive("ExtraBallsText"));
        var bar = Find<Image>("ReviveFillBar");
        // The text shows the seconds left, and the bar stays within one fifth of them. At 3
        // seconds, for example, the fill must lie between 0.4 and 0.6.
        for (int second = 5; second >= 1; second--)
        {
            Assert.Equal(second.ToString(), TextOf("CountDownText"));
            Assert.InRange(bar.fillAmount, (second - 1) / 5f, second / 5f);
            Run("wait 1");
        }
        // Letting all five seconds run out ends the game.
        Assert.False(IsActive("RevivePanel"));
        Assert.True(IsActive("GameOverPanel"));

        Run("press RestartButton", "press PlayButton", "press TargetOkButton");
        HitBox(0);
        Run("press NoThanksButton");
        Assert.True(IsActive("GameOverPanel"));

        Run("press RestartButton", "press PlayButton", "press TargetOkButton");
        HitBox(0);
        // Watching the rewarded video closes both panels and puts the player back to aiming.
        var revived = LinesOf("press ReviveButton");
        Assert.Contains("[ad] rewarded video watched", revived);
        Assert.False(IsActive("RevivePanel"));
        Assert.False(IsActive("GameOverPanel"));
        Assert.Equal(PlayerState.Aiming, GameController._instance.player.MyState);
        HitBox(4);
        // The out used one ball and the four another, so 40 − 2 = 38.
        Assert.Equal("38", TextOf("BallsText"));
    }

    [Fact]
    public void NextMatchStatsFollowTheWins()
    {
        var rules = new MatchManager();
        // Targets rise by 3 a win from 20, so 20 + 3 × 76 = 248. Balls are twice the target in the
        // rows for 0 and 2 wins, and one and a half times it for 3 and 4 (32 × 1.5 = 48; 29 × 1.5
        // = 43.5, cut to 43). They equal the target for 5 and 6, are half of it for 7 and 8, a
        // quarter for 9 and 11, and a fifth from 12 on (248 / 5 = 49.6, cut to 49).
        foreach (var (wins, target, balls) in new[] { (0, 20, 40), (2, 26, 52), (3, 29, 43), (4, 32, 48), (5, 35, 35),
            (6, 38, 38), (7, 41, 20), (8, 44, 22), (9, 47, 11), (11, 53, 13), (12, 56, 11), (76, 248, 49) })
        {
            PlayerPrefs.SetInt("TotalMatchWon", wins);
            var stats = rules.GetNextMatchStats();
            Assert.Equal((target, balls), (stats.scoreNeeded, stats.ballsRemaining));
        }
        // Past 76 wins the target is drawn at random. 2000 draws are taken so both ends, 175 and
        // 249, appear, with balls at the whole-number fifth of the target (249 gives 49).
        PlayerPrefs.SetInt("TotalMatchWon", 77);
        var drawn = Enumerable.Range(0, 2000).Select(_ => rules.GetNextMatchStats()).ToList();
        Assert.Equal(175, drawn.Min(s => s.scoreNeeded));
        Assert.Equal(249, drawn.Max(s => s.scoreNeeded));
        Assert.All(drawn, s => Assert.Equal(s.scoreNeeded / 5, s.ballsRemaining));
    }

    [Fact]
    public void OneReviveAMatch()
    {
        StartMatch();
        // The match's only revive is spent here, so the next miss goes straight to game over.
        HitBox(0);
        Run("press ReviveButton");
        Miss();
        Assert.False(IsActive("RevivePanel"));
        Assert.True(IsActive("GameOverPanel"));
        Assert.Contains("[sound] matchLostAS", lines);

        // A new match gives a new revive.
        Run("press RestartButton", "press PlayButton", "press TargetOkButton");
        HitBox(0);
        Assert.True(IsActive("RevivePanel"));
    }

    [Fact]
    public void BallsUsedUpBelowTheTargetIsAnOutThatARevivePaysThreeBallsFor()
    {
        // Thirteen wins give a target of 20 + 39 = 59 and 59 / 5 = 11 balls, following the table
        // above.
        PlayerPrefs.SetInt("TotalMatchWon", 13);
        // Fixes the random sequence before the restart, so this run repeats the same way each
        // time.
        UnityEngine.Random.InitState(28);
        Program.Start(null);
        StartMatch();
        Assert.Equal("11", TextOf("BallsText"));
        // Eleven fours make 44, short of 59, so running out of balls counts as an out.
        for (int ball = 0; ball < 11; ball++)
        {
            HitBox(4);
        }
        Assert.Equal("0", TextOf("BallsText"));
        Assert.True(IsActive("RevivePanel"));
        Assert.True(IsActive("ExtraBallsText"));
        // A revive after running out of balls adds three, as the extra balls text announced.
        Assert.Contains("[ad] rewarded video watched", LinesOf("press ReviveButton"));
        Assert.Equal("3", TextOf("BallsText"));
        HitBox(4);
        Assert.Equal("2", TextOf("BallsText"));
        Assert.Equal(PlayerState.Aiming, GameController._instance.player.MyState);
    }

    /// <summary>
    /// Steps 60 frames a second for up to ten seconds, until the aiming line shows and points
    /// within about 11.3 degrees of level (|y| &lt; 0.2 |x|, and atan 0.2 ≈ 11.3°). It then taps
    /// and waits 2.5 seconds.
    /// </summary>
    void Miss()
    {
        var gun = UnityEngine.Object.FindObjectsOfType<PlayerGun>().Single();
        for (int frame = 0; frame < 600; frame++)
        {
            Engine.Advance(1 / 60f);
            var aim = gun.bulletDirection.position - gun.bulletInitialPos.position;
            if (gun.aimingLine.gameObject.activeInHierarchy && Mathf.Abs(aim.y) < 0.2f * Mathf.Abs(aim.x))
            {
                Run("tap", "wait 2.5");
                return;
            }
        }
        throw new Exception("the aim never went low");
    }
}
