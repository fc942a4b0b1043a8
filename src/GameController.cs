/*
 * Runs one match. Each round spawns an enemy, sends the player and the enemy up staircases, and
 * waits for the enemy to report a score through PlayerScored. Scores add up toward the match
 * target while balls are counted against the number allowed. Winning levels up. Running out of
 * balls or scoring zero leads to a revival offer while none has been used, and that offer either
 * revives the player or grants three more balls. Other scripts reach this controller through the
 * static _instance set in Awake.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameController : MonoBehaviour
{
    public static GameController _instance = null;

    #region CACHE_VARIABLES
    public PlayerController player;
    public GameObject enemyPrefab;
    public StairManager stairManager;
    #endregion

    public static bool isLevelUp = false;
    private MatchStats currentMatchStats;
    /// <summary>
    /// Static, so all instances share the headshot streak and it outlives any one controller.
    /// </summary>
    private static int headshotCounter;
    private int reviveCount = 0;
    private int myScores = 0;
    private int myBalls = 0;
    private bool isRewardingBalls = false;
    private EnemyController presentEnemy;

    void Awake()
    {
        _instance = this;
        Application.targetFrameRate = 1000;
    }

    
    public void AddToHeadShotMultiplier()
    {
        // Each head hit extends the streak, and any body hit resets it through HeadShotMissed.
        headshotCounter++;
        HeadshotCounter._instance.ShowHeadshot(headshotCounter);
    }

    public void ChangeBatSprite()
    {
        player.myGun.UpdateBatImg();
    }

    public void HeadShotMissed()
    {
        headshotCounter = 0;
    }

    void Start()
    {
        
        stairManager.GenerateStaircases(20);

        int currentLvl = GameManager._instance.myLevelManager.GetCurrentLevel();
        // Offered when the level is a multiple of 5 and above the level last rewarded, for example
        // level 10 with a stored 5. The key defaults to 1.
        if (currentLvl%5==0 && PlayerPrefs.GetInt("BossDefeatRewardedAtLevel",1)<currentLvl)
        {
            UIManager._instance.ShowBossKillRewardPanel();
        }

    }
    
    public void StartGame()
    {
        StartRound();
        SoundController._instance.GamePlay();
    }

    public void GetMatchStats()
    {
        currentMatchStats = GameManager._instance.GetNextMatchStats();
        TargetAndBallsUI._instance.UpdateTarget(currentMatchStats.scoreNeeded);
        TargetAndBallsUI._instance.UpdateBalls(currentMatchStats.ballsRemaining);
    }
    

    public MatchStats GetMatchStatsToShow()
    {
        GetMatchStats();
        return currentMatchStats;
    }

    public void StartRound()
    {
        // Spawned far to the right as a child of this object; CallEnemy then moves it onto its
        // staircase.
        GameObject _clone = Instantiate(enemyPrefab, Vector3.right*100, Quaternion.identity,this.transform) ;
        presentEnemy = _clone.GetComponent<EnemyController>();
        // Rounds started here always use a normal enemy, and the call also reshuffles its child
        // positions.
        presentEnemy.IsBoss(false);
        player.Climb();
        presentEnemy.CallEnemy();
    }

    public void KilledTheEnemy()
    {
        stairManager.ClimbedStaircase();
        StartRound();
    }


    #region PLAYER_REVIVE
    /// <summary>
    /// Allows one revival per match, and only when a rewarded ad is ready.
    /// </summary>
    bool CanRevive()
    {
        if(reviveCount> 0)
        {
            return false;
        }
        return AdManager.Instance.RewardedAvailable;
    }

    /// <summary>
    /// reviveCount is raised before the offer, so a later death in the same match goes straight to
    /// game over.
    /// </summary>
    public void PlayerIsDead()
    {
        if(!CanRevive())
        {
            GameManager._instance.GameOver();
        }
        else
        {
           
            reviveCount += 1;
            if (reviveCount > 1)
            {
                GameManager._instance.GameOver();
            }
            else
                StartCoroutine(WaitToAskForRevival());
        }
        

    }

    IEnumerator WaitToAskForRevival()
    {
        yield return new WaitForSeconds(1f);
        AskForRevival();
    }

    void AskForRevival()
    {
        UIManager._instance.ShowRevivalScreen(isRewardingBalls);
    }

    public void DonotRevivePlayer()
    {
        GameManager._instance.GameOver();
    }

    public void RemoveAdsSuccess() {
        AdManager.Instance.RemoveAds = true;

    }

    public void ReviveThePlayer()
    {
        AdManager.Instance.ShowRewardedVideoAd(SuccessfullyCompletedRevivalRewVideo);
       
    }

    public void SuccessfullyCompletedRevivalRewVideo() {
        // A later out therefore finds reviveCount above zero and ends the game.
        reviveCount += 1;
        if (isRewardingBalls)
        {
            // Three extra balls only when out of balls; myBalls is untouched, so the remaining
            // count rises by 3 and the match goes on with a new round, as after a scoring ball.
            currentMatchStats.ballsRemaining += 3;
            TargetAndBallsUI._instance.UpdateBalls(currentMatchStats.ballsRemaining - myBalls);
            stairManager.ClimbedStaircase();
            StartRound();
        }
        else
            player.ReviveThePlayer();
    }
    #endregion

    public void ChangePlayerGun(GunInfo newGun)
    {
        player.myGun.ChangePlayerGun(newGun);
    }

    public void HeadShotHit(bool isHead)
    {
        GameManager._instance.AddScores(isHead);
    }

    public void DamagedTheBoss()
    {
        stairManager.ClimbedStaircase();
        player.Climb();
        presentEnemy.Climb();
    }

    public void KilledTheBoss()
    {
        player.GoToExitGate();
    }

    public void LevelUp()
    {
        GameManager._instance.LevelUp();
    }
    
    public void PlayerScored(int scoreScored)
    {
        if (scoreScored == 4)
            SoundController._instance.Play_Four();
        else if (scoreScored == 6)
        {
            SoundController._instance.Play_Six();
            UIManager._instance.FlashSixer();
        }
        stairManager.AddAStaircase();
        myBalls++;
        // The display shows the balls left: with 6 allowed and 2 used, it shows 4.
        TargetAndBallsUI._instance.UpdateBalls(currentMatchStats.ballsRemaining - myBalls);
        // A zero ends the innings. Setting isRewardingBalls to false makes the revival screen
        // offer a player revive rather than balls.
        if (scoreScored == 0)
        {
            isRewardingBalls = false;
            PlayerIsOut();
        }
        else
        {
            myScores += scoreScored;
            if (myScores >= currentMatchStats.scoreNeeded)
            {
                SoundController._instance.Play_MatchWon();
                GameManager._instance.GenerateCoins(UnityEngine.Random.Range(20, 26), Vector3.zero);
                GameManager._instance.MatchWonByPlayer();
                UIManager._instance.ShowRateUsPanel();
                LevelUp();

               

            }
                
            else
            {
                // The target was not reached and no balls are left, so the revival offer is for
                // three extra balls.
                if(myBalls >= currentMatchStats.ballsRemaining)
                {
                    isRewardingBalls = true;
                    PlayerIsOut();
                }
                else
                {

                    // Otherwise it moves to the next staircase and starts a fresh round.
                    stairManager.ClimbedStaircase();
                    StartRound();
                }
               
            }
                

        }


    }

    public void PlayerMissedTheShot()
    {
        PlayerIsOut();
    }

    public void PlayerIsOut()
    {
        // With no revival available, one of two out sounds is picked at random, followed by the
        // loss sound.
        if (!CanRevive())
        {
            if (UnityEngine.Random.Range(0, 2) == 0)
                SoundController._instance.Play_CatchOut();
            else
                SoundController._instance.Play_WicketOut();
            SoundController._instance.Play_MatchLost();
            GameManager._instance.GameOver();
            
        }
        else
        {
            
            StartCoroutine(WaitToAskForRevival());
        }
    }

    public void KillThePlayer()
    {
        // The enemy aims at the player's gun object.
        presentEnemy.KillThePlayer(player.myGun.gunGO.transform.position);
    }

    public void SuccessfullyHitTheEnemy()
    {
        player.myGun.HasHitTheEnemy();
    }
   

    public int GetCurrentScore()
    {
        return myScores;
    }

    public SingleStaircase GetNextStaircase()
    {
        return stairManager.GetNextStaircase();
    }

    public SingleStaircase GetNextStaircaseForEnemy()
    {
        return stairManager.GetNextStaircaseForEnemy();
    }


    public void ChangeEra()
    {
        stairManager.ChangeColorOfStairs(GameManager._instance.GetSelectedEra().eraColorCode);
        player.UpdateMySpriteAccToEra();
    }
}

/// <summary>
/// Plain serializable classes whose field initializers give the values a new instance carries.
/// </summary>
[Serializable]
public class SerializationTestData
{
    public float number = 123f;
    public SerializationTestChild child = new SerializationTestChild();
}

[Serializable]
public class SerializationTestChild
{
    public string text = "dfassdf";
}
