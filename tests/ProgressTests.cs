/*
 * Drives the loaded scene through whole play sessions and checks what carries over between them:
 * brackets that advance on wins and are redrawn on a loss, reward cards that pay once per level,
 * scoring and the boss fight, and the player being shot and revived. Each test issues text
 * commands through Run and then inspects live objects and PlayerPrefs. Program.Start(null) in the
 * middle of a test relaunches on the same prefs, so any check after it reads what was stored
 * rather than what was held in memory. Win, Lose and Returning bundle the command sequences the
 * tests share.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ProgressTests : SceneTest
{
    /// <summary>
    /// Seed 11 goes to the base, which passes it to UnityEngine.Random.InitState before starting,
    /// so random draws repeat from run to run.
    /// </summary>
    public ProgressTests() : base(11) { }

    [Fact]
    public void WinsCarryTheTournamentThroughToTheNextFreeOne()
    {
        StartMatch();
        Win();
        Assert.Equal("Conratulations!!! You are qualified for semi finals", TextOf("WonText"));
        // Winning one quarterfinal ends the whole pool, so every match gets a winner; those
        // winners, in match order, become the semifinal teams, read A then B per match.
        var quarter = Tour(0).quaterfinal;
        Assert.True(quarter.poolMatchesEnded);
        Assert.Equal(quarter.totalMatchesInPool.Select(m => m.winningTeam.index), Teams(Tour(0).semiFinal));
        Assert.Contains(3, Teams(Tour(0).semiFinal));

        // After the quarterfinal, ContinueButton opens TournamentPanel, which must be closed
        // before PlayButton; after the semifinal it does not open, so the later sequence skips the
        // close.
        Run("press ContinueButton", "wait 0.1");
        Assert.True(IsActive("TournamentPanel"));
        Run("press TournamentCloseButton", "press PlayButton", "press TargetOkButton");
        Win();
        Assert.Equal("Conratulations!!! You are qualified for final", TextOf("WonText"));
        Assert.Equal(Tour(0).semiFinal.totalMatchesInPool.Select(m => m.winningTeam.index), Teams(Tour(0).final));
        Assert.Contains(3, Teams(Tour(0).final));

        Run("press ContinueButton", "wait 0.1");
        Assert.False(IsActive("TournamentPanel"));
        Run("press PlayButton", "press TargetOkButton");
        Win();
        Assert.Equal("Conratulations!!! You have won the tournament", TextOf("WonText"));
        Assert.True(IsActive("GodRays") && IsActive("PartyPoper"));
        Assert.Contains("[sound] tourWonAS", lines);
        AssertWonAndNextSelected();

        Run("press ContinueButton", "wait 0.1");
        Assert.True(IsActive("TournamentPanel"));
        // Relaunching and repeating the same checks shows that the finished tour, its winner and
        // the unlocked next tour were all saved to prefs.
        Program.Start(null);
        AssertWonAndNextSelected();
        Assert.Equal(3, Tour(0).final.totalMatchesInPool[0].winningTeam.index);
    }

    [Fact]
    public void ALevelOfFiveOffersFourCardsThatPayOnce()
    {
        // Coins start at 100 so that the claim can be checked as an exact sum.
        PlayerPrefs.SetInt("MyCoins", 100);
        Returning("AchievedLevel", 5);
        Assert.True(IsActive("RewardPanel"));
        // Cards are sorted by name so the same coin card is picked on every run, whatever order
        // FindObjectsOfType returns.
        var cards = Object.FindObjectsOfType<RewardCard>().OrderBy(c => c.name).ToList();
        Assert.Equal(4, cards.Count);
        Assert.Single(cards, c => c.isGun);
        // The three coin cards hold 25, 50 and 75 in some order; sorting makes the check
        // independent of which card holds which amount.
        Assert.Equal(new[] { 25, 50, 75 }, cards.Where(c => !c.isGun).Select(c => c.myCoinCount).OrderBy(n => n));
        var coin = cards.First(c => !c.isGun);

        Run("press " + coin.name);
        Assert.True(IsActive("ClaimButton") && IsActive("ClaimBlocker"));
        // The amount is hidden right after the press and shown 0.3 s later; a 50 card, for
        // example, then reads "50\nCoins".
        Assert.False(coin.coinText.gameObject.activeSelf);
        Run("wait 0.3");
        Assert.True(coin.coinText.gameObject.activeSelf);
        Assert.Equal(coin.myCoinCount + "\nCoins", coin.coinText.text);

        Run("wait 0.3", "press ClaimButton");
        // With a 50 card this reads "150". The stored level and the absent panel after another
        // ShowBossKillRewardPanel call and a relaunch show that level 5 pays only once.
        Assert.Equal((100 + coin.myCoinCount).ToString(), TextOf("CoinText"));
        Assert.Equal(5, PlayerPrefs.GetInt("BossDefeatRewardedAtLevel"));
        Assert.False(IsActive("RewardPanel"));
        Run("call UIManager ShowBossKillRewardPanel");
        Assert.DoesNotContain(cards, c => c.coinText.gameObject.activeSelf || c.gunName.gameObject.activeSelf || c.gunImage.gameObject.activeSelf);
        Program.Start(null);
        Assert.False(IsActive("RewardPanel"));

        // At level 10 the gun card goes from locked to unlocked, while the coin total keeps its
        // earlier sum, so a gun claim adds no coins.
        Returning("AchievedLevel", 10);
        var gun = Object.FindObjectsOfType<RewardCard>().Single(c => c.isGun);
        Assert.False(gun.myAssignedGun.IsUnlocked());
        Run("press " + gun.name, "wait 0.6");
        Assert.True(gun.gunName.gameObject.activeSelf && gun.gunImage.gameObject.activeSelf);
        Assert.Equal(gun.myAssignedGun.gunSprite.name, gun.gunName.text);
        Run("press ClaimButton");
        Assert.True(gun.myAssignedGun.IsUnlocked());
        Assert.Equal((100 + coin.myCoinCount).ToString(), TextOf("CoinText"));
        Assert.Equal(10, PlayerPrefs.GetInt("BossDefeatRewardedAtLevel"));
    }

    [Fact]
    public void HitsScoreByLevelAndABossClimbsThenSinksAndItsKillSendsThePlayerOn()
    {
        Returning("AchievedLevel", 3);
        StartMatch();
        // Commands make the spawned enemy a boss with health 4, so one hit leaves 3 of 4 and the
        // bar reads 0.75.
        Run("wait 2", "call Enemy(Clone) IsBoss true", "call Enemy(Clone) UpdateBossHealth 4");
        var boss = Enemy;
        var player = Find<PlayerController>("Player");
        var stairs = player.staircaseToClimb;
        float y = player.transform.position.y;
        var gunAt = boss.myGun.transform.localPosition;

        var hit = LinesOf("call Enemy(Clone) GetDamage 1 true", "wait 0.1");
        // The streak number is parsed from "HEADSHOT x<n>" so the next headshot can be checked as
        // n+1 without knowing where the count started.
        int streak = int.Parse(TextOf("HeadshotText").Substring("HEADSHOT x".Length));
        // The camera is shaken right after the hit and back at zero 1.1 s later, by which time the
        // boss gun is back at its starting local position.
        Assert.NotEqual(Vector3.zero, Find<Transform>("Main Camera").localPosition);
        Assert.True(IsActive("HeadShotFlashPanel"));
        Assert.Contains("[leaderboard] score 6 posted", hit);
        Run("wait 0.3");
        Assert.Equal(0.75f, Find<Image>("BossHealthBar").fillAmount, 3);
        Run("wait 0.8");
        Assert.Equal(gunAt, boss.myGun.transform.localPosition);
        Assert.Equal("6", TextOf("ScoreText"));
        Assert.Equal(Vector3.zero, Find<Transform>("Main Camera").localPosition);
        Run("wait 2");
        // After a hit, the player moves onto the next staircase in StairManager's list and the
        // boss onto the one after it, keeping the boss one staircase ahead.
        Assert.NotSame(stairs, player.staircaseToClimb);
        Assert.True(player.transform.position.y > y);
        Assert.True(IsActive("AimingLine"));
        var all = Find<StairManager>("StairManager").totalStaircases;
        Assert.Equal(all.IndexOf(stairs) + 1, all.IndexOf(player.staircaseToClimb));
        Assert.Equal(all.IndexOf(player.staircaseToClimb) + 1, all.IndexOf(boss.staircaseToClimb));

        Run("call Enemy(Clone) GetDamage 1 true", "wait 3");
        Assert.Equal("HEADSHOT x" + (streak + 1), TextOf("HeadshotText"));
        // A body shot (false) breaks the streak, so the killing headshot that follows reads x1
        // again.
        Run("call Enemy(Clone) GetDamage 1 false", "wait 3");
        int coins = Object.FindObjectsOfType<CoinController>().Length;
        Run("call Enemy(Clone) GetDamage 1 true");
        Assert.Equal("HEADSHOT x1", TextOf("HeadshotText"));
        // The killing hit spawns between 4 and 6 coins, counted as new CoinController objects.
        Assert.InRange(Object.FindObjectsOfType<CoinController>().Length - coins, 4, 6);
        float top = boss.transform.position.y;
        Run("wait 0.4");
        Assert.True(boss.transform.position.y < top);
        Assert.Equal(0f, Find<Image>("BossHealthBar").fillAmount, 3);
        Run("wait 0.4");
        // The boss sinks, its bar empties, and it is destroyed within 0.8 s; Unity's equality
        // reports a destroyed object as null.
        Assert.True(boss == null);
        Assert.Equal(21, PlayerPrefs.GetInt("HighScore"));
        Assert.Contains("[leaderboard] score 21 posted", lines);

        Run("call GameController KilledTheBoss");
        // KilledTheBoss opens the gate on the last stair, and WonPanel appears between 1.8 and 2.5
        // s later; level goes from 3 to 4 and TotalMatchWon reaches 1.
        Assert.True(player.staircaseToClimb.GetLastStair().myGate.activeSelf);
        Run("wait 1.8");
        Assert.False(IsActive("WonPanel"));
        Run("wait 0.7");
        Assert.True(IsActive("WonPanel"));
        Assert.Equal(4, PlayerPrefs.GetInt("AchievedLevel"));
        Assert.Equal(1, PlayerPrefs.GetInt("TotalMatchWon"));
    }

    [Fact]
    public void TheEnemyShootsThePlayerWhoFallsAndIsOfferedARevive()
    {
        StartMatch();
        Run("wait 2");
        var gun = Find<EnemyGun>("EnemyGun");
        var player = Find<PlayerController>("Player");
        var (stood, upright) = (player.transform.position, player.transform.rotation);
        // KillThePlayer makes the enemy reload and turn its gun, while the player is made
        // kinematic.
        var shot = LinesOf("call GameController KillThePlayer", "wait 0.2");
        Assert.Contains("[sound] Enemy Gun Reload", shot);
        Assert.NotEqual(0f, gun.gunGO.transform.localEulerAngles.z);
        Assert.True(player.GetComponent<Rigidbody2D>().isKinematic);

        // The line count is taken before awaiting the bullet so that the sounds of its flight are
        // collected in order: shot, then body shot.
        int from = lines.Count;
        Assert.All(AwaitOne<EnemyBulletController>().GetComponentsInChildren<Collider2D>(), c => Assert.True(c.isTrigger));
        Run("wait 0.3");
        shot = lines.Skip(from).ToList();
        Assert.Equal(new[] { "[sound] Enemy Gun Shot", "[sound] bodyShot" }, shot.Where(l => l.Contains("Enemy Gun Shot") || l.Contains("bodyShot")));
        Assert.Empty(Object.FindObjectsOfType<EnemyBulletController>());
        // The hit makes the player dynamic and detaches its gun, so it falls; the revive offer
        // appears only after the fall.
        Assert.False(player.GetComponent<Rigidbody2D>().isKinematic);
        Assert.Null(player.myGun.gunRB.transform.parent);
        Assert.False(IsActive("AimingLine"));
        float y = player.transform.position.y;
        Assert.False(IsActive("RevivePanel"));
        Run("wait 1");
        Assert.True(player.transform.position.y < y);
        Assert.True(IsActive("RevivePanel"));

        Run("press ReviveButton", "wait 1");
        Assert.True(player.GetComponent<Rigidbody2D>().isKinematic);
        // Reviving restores the exact standing pose and re-attaches the gun under the player, and
        // a hit on the 6 box then scores as usual.
        Assert.Equal((stood, upright), (player.transform.position, player.transform.rotation));
        Assert.Equal(player.transform, player.myGun.gunRB.transform.parent.parent);
        HitBox(6);
        Assert.Equal("6", TextOf("ScoreText"));
    }

    [Fact]
    public void TheBracketKeepsThePlayersTeamAndALossRedrawsIt()
    {
        Run("press TeamCard3");
        var tour = Tour(0);
        // Twenty redraws call the tournament directly: ResetTournament draws a new bracket, and
        // two MatchWonByPlayer calls finish the quarter and semi pools, with team 3 reaching the
        // final every time.
        for (int draw = 0; draw < 20; draw++)
        {
            tour.ResetTournament();
            tour.MatchWonByPlayer();
            tour.MatchWonByPlayer();
            var pools = new[] { tour.quaterfinal, tour.semiFinal };
            var next = new[] { tour.semiFinal, tour.final };
            for (int p = 0; p < 2; p++)
            {
                Assert.True(pools[p].poolMatchesEnded);
                Assert.All(pools[p].totalMatchesInPool, m => Assert.Contains(m.winningTeam, new[] { m.teamA, m.teamB }));
                Assert.Equal(pools[p].totalMatchesInPool.Select(m => m.winningTeam.index), Teams(next[p]));
            }
            Assert.Contains(3, Teams(tour.final));
        }

        var drawn = Teams(tour.quaterfinal);
        // A relaunch followed by a loss redraws the quarterfinal with team 3 still in it, clears
        // the semifinal, and stores the reset bracket in the saved JSON.
        Program.Start(null);
        Lose();
        tour = Tour(0);
        Assert.False(tour.quaterfinal.poolMatchesEnded || tour.semiFinal.poolMatchesEnded);
        Assert.NotEqual(drawn, Teams(tour.quaterfinal));
        Assert.Contains(3, Teams(tour.quaterfinal));
        Assert.Null(tour.semiFinal.totalMatchesInPool[0].teamA);
        Assert.Contains("\"poolMatchesEnded\":false", PlayerPrefs.GetString("TournamentInfo"));
        Assert.Equal(Teams(tour.quaterfinal), Teams(Saved().allTournaments[0].quaterfinal));
    }

    [Fact]
    public void AFinalWonBeforeAPricedTournamentLeavesItLockedAndStaysWonAfterALoss()
    {
        Run("press TeamCard3");
        // The saved JSON is edited to put the player into the final of tour 1: tour 0 is marked
        // over, its quarterfinal is copied, both early pools are ended, and the final is set as
        // team 5 against 3.
        var saved = Saved();
        saved.allTournaments[0].isTourOver = true;
        var tour = saved.allTournaments[1];
        tour.isUnLocked = true;
        tour.quaterfinal = saved.allTournaments[0].quaterfinal;
        tour.quaterfinal.poolMatchesEnded = tour.semiFinal.poolMatchesEnded = true;
        tour.final.totalMatchesInPool[0] = new TournamentMatch { teamA = new TeamInfo { index = 5 }, teamB = new TeamInfo { index = 3 } };
        PlayerPrefs.SetString("TournamentInfo", JsonUtility.ToJson(saved));
        Returning("selectedTournamentIndex", 1);

        Run("press PlayButton", "press TargetOkButton");
        Win();
        Assert.True(Tour(1).isTourOver);
        Assert.Equal(3, Tour(1).winnerTeam.index);
        // Winning this final leaves tour 2 locked and keeps tour 1 selected.
        Assert.False(Tour(2).isUnLocked);
        Assert.Equal(1, GameManager._instance.GetSelectedTournamentIndex());

        var drawn = Teams(Tour(1).quaterfinal);
        Run("press ContinueButton", "wait 0.1", "press TournamentCloseButton");
        // A loss after the win changes neither the finished tour, its bracket nor its saved
        // winner.
        Lose();
        Assert.True(Tour(1).isTourOver && Tour(1).final.poolMatchesEnded);
        Assert.Equal(drawn, Teams(Tour(1).quaterfinal));
        Assert.Equal(3, Saved().allTournaments[1].winnerTeam.index);
    }

    [Fact]
    public void AHitOnASinkingEnemyDoesNotCountAgain()
    {
        StartMatch();
        // The second body hit lands while the enemy is sinking, so only one leaderboard post is
        // made and Score stays 1.
        var hits = LinesOf("wait 2", "call Enemy(Clone) GetDamage 1 false", "call Enemy(Clone) GetDamage 1 false", "wait 1.2");
        Assert.Single(hits, l => l.StartsWith("[leaderboard]"));
        Assert.Equal(1, PlayerPrefs.GetInt("Score"));
    }

    void Win()
    {
        // It makes up to 12 attempts at the 6 box, reviving whenever the player is shot, and fails
        // if WonPanel never shows.
        for (int ball = 0; ball < 12 && !IsActive("WonPanel"); ball++)
        {
            HitBox(6);
            Run("wait 0.7");
            if (IsActive("RevivePanel"))
            {
                Run("press ReviveButton");
            }
        }
        Assert.True(IsActive("WonPanel"));
    }

    void Lose()
    {
        Run("press PlayButton", "press TargetOkButton");
        // Aiming at the 0 box leads to the revive offer; NoThanks declines it, which must end on
        // GameOverPanel.
        HitBox(0);
        Run("wait 1.5", "press NoThanksButton");
        Assert.True(IsActive("GameOverPanel"));
    }

    void Returning(string key, int value)
    {
        // The pref is set before the relaunch so that start-up reads it, as it would for a
        // returning player.
        PlayerPrefs.SetInt(key, value);
        Program.Start(null);
    }

    void AssertWonAndNextSelected()
    {
        Assert.True(Tour(0).isTourOver);
        Assert.Equal(3, Tour(0).winnerTeam.index);
        Assert.True(Tour(1).isUnLocked);
        Assert.Contains(3, Teams(Tour(1).quaterfinal));
        Assert.Equal(1, GameManager._instance.GetSelectedTournamentIndex());
    }

    /// <summary>
    /// Tour reads the live in-memory tournament, while Saved parses the stored JSON, so the tests
    /// can compare the two.
    /// </summary>
    static SingleTournament Tour(int index) => GameManager._instance.GetTourByIndex(index);

    static TournamentManager Saved() => JsonUtility.FromJson<TournamentManager>(PlayerPrefs.GetString("TournamentInfo"));
}
