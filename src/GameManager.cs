/*
 * Acts as the game's central singleton: it holds the current game state, the player's selections,
 * coins, scores, enemy waves, eras and tournament brackets, and stores nearly all of them in
 * PlayerPrefs. Setting MyGameState has side effects: GamePlay starts the controller, LevelUp runs
 * level completion, and GameOver runs end-of-game handling. Selections are stored as PlayerPrefs
 * ints and used as indices into the inspector lists. The coin, level and score helpers re-read
 * PlayerPrefs on each query, so the saved value is the source of truth. Tournament brackets are
 * kept as JSON under "TournamentInfo". A match win passes down through SingleTournament,
 * SinglePoolMatches and TournamentMatch, then the brackets are saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Menu and Store have no branch in the MyGameState setter, so setting them only records the value.
/// </summary>
public enum GameState { Menu , GamePlay, LevelUp, GameOver, Store}

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake. Static accessors and the helper classes below reach GameManager through
    /// this field, so any use before Awake would find it null.
    /// </summary>
    public static GameManager _instance;

    //Game
    private static GameState myGameState = GameState.Menu;
    /// <summary>
    /// The value is stored before dispatching, so handlers that read MyGameState already see the
    /// new state.
    /// </summary>
    public static GameState MyGameState { get => myGameState; set 
        {
            myGameState = value;
            if(value == GameState.GamePlay)
            {
                GameController._instance.StartGame();
            }
            else if(value == GameState.LevelUp)
            {
                _instance.LevelCompleted();
            }
            else if (value == GameState.GameOver)
            {
                _instance.GameEnded();
            }
        } }


    public void SelectPlayer(int playerIndex)
    {
        PlayerPrefs.SetInt("selectedPlayerIndex", playerIndex);
    }
    public void SelectTeam(int teamIndex)
    {
        PlayerPrefs.SetInt("selectedTeamIndex", teamIndex);
        // The player's costume is refreshed at once, so the new team's look shows without waiting
        // for a reload.
        GameController._instance.player.UpdateCostume();
    }
    public int GetSelectedPlayer()
    {
        return PlayerPrefs.GetInt("selectedPlayerIndex",0);
    }
    public int GetSelectedTeamIndex()
    {
        return PlayerPrefs.GetInt("selectedTeamIndex",0);
    }
    public Sprite GetSelectedTeamCostume()
    {
        // The saved team index is used directly as a position in totalTeamsCostumes, so it must be
        // within that list. The costume's own index field is not consulted.
        return totalTeamsCostumes[GetSelectedTeamIndex()].teamCostumeSprite;
    }
    public void SelectTournament(int tourIndex)
    {
        PlayerPrefs.SetInt("selectedTournamentIndex", tourIndex);
    }

    public int GetSelectedTournamentIndex()
    {
        return PlayerPrefs.GetInt("selectedTournamentIndex",0);
    }
    public SingleTournament GetTourByIndex(int tourIndex)
    {
        return myTournamentManager.allTournaments[tourIndex];
    }
    public int GetSelectedBatIndex()
    {
        return PlayerPrefs.GetInt("selectedBatIndex", 0);
    }
    public void SelectBatIndex(int tourIndex)
    {
        PlayerPrefs.SetInt("selectedBatIndex", tourIndex);
        // The controller swaps the bat sprite right after the new index is saved, so it reads the
        // updated choice.
        GameController._instance.ChangeBatSprite();
    }
    public BatInfo GetBatByIndex(int batIndex)
    {
        return totalBats[batIndex];
    }
    
    /// <summary>
    /// Marks the tournament over and shows the win UI. The next tournament is unlocked and selected
    /// only if one exists, its price is 0 or less, and it is still locked. For example, winning
    /// index 2 with index 3 priced 0 and locked unlocks and selects 3, while a price of 500 leaves
    /// it alone. Saving happens in the caller SingleTournament.MatchWonByPlayer, or through
    /// UnlockTheTournament when the next one is unlocked.
    /// </summary>
    public void WonCurrentTournament()
    {
        var curTourIndex = GetSelectedTournamentIndex();
        myTournamentManager.WonCurrentTournament(curTourIndex);
        UIManager._instance.WonTheTournament();

        //Unlocking next tournament
        if (curTourIndex < myTournamentManager.allTournaments.Count - 1)
        {
            if(myTournamentManager.allTournaments[curTourIndex + 1].tournamentPrice <= 0)
            {
                if (!myTournamentManager.allTournaments[curTourIndex + 1].isUnLocked)
                {
                    myTournamentManager.allTournaments[curTourIndex + 1].UnlockTheTournament();
                    SelectTournament(curTourIndex + 1);
                }
            }
        }
    }
    /// <summary>
    /// Each win increments the persistent "TotalMatchesWon" counter and posts the running total to
    /// the leaderboard. While the tournament is not over, the bracket advances through the
    /// tournament manager. Otherwise the win is treated as winning the tournament again.
    /// </summary>
    public void MatchWonByPlayer()
    {

        //Incerease no.of match wons if it isnt 10+1 that is , tournamentEnd
        var matchesWon = PlayerPrefs.GetInt("TotalMatchesWon", 0);
        matchesWon += 1;
        PlayerPrefs.SetInt("TotalMatchesWon", matchesWon);
        //Add daily score
        Leaderboards.instance.AddScoreToLeaderBorad(matchesWon);

        //Inform the first match win , or else end the tournatment against your team Win
        if (!myTournamentManager.allTournaments[GetSelectedTournamentIndex()].isTourOver)
        {
            myTournamentManager.WonTheMatch();
        }
        else
        {
            //Tournament won
            WonCurrentTournament();
        }
    }
    public void PlayerLostTheMatch()
    {
        // Losses after a tournament is finished leave its bracket untouched. Only a running
        // tournament is reset and redrawn.
        if (!myTournamentManager.allTournaments[GetSelectedTournamentIndex()].isTourOver)
        {
            myTournamentManager.LostTheMatch();
        }
    }
    /// <summary>
    /// ResetAllTournamentsData also clears every unlock. UnlockFirstTournament then restores the
    /// first one and, by generating its teams, saves the whole manager.
    /// </summary>
    public void ResetTounamentsData()
    {
        myTournamentManager.ResetAllTournamentsData();
        myTournamentManager.UnlockFirstTournament();
    }
    /// <summary>
    /// Raised with the new total after each coin change. The null checks skip it when nothing has
    /// subscribed.
    /// </summary>
    public static event CoinsChange OnCoinsChange;
    public delegate void CoinsChange(int currentCount);
    public Sprite GetSelectedBatSprite()
    {
        return totalBats[GetSelectedBatIndex()].myBatSprite;
    }
    public Sprite GetRandomBallSprite()
    {
        // The integer Random.Range excludes its upper bound, so any index from 0 to Count-1 can be
        // picked. An empty allBalls makes index 0 out of range.
        return allBalls[UnityEngine.Random.Range(0, allBalls.Count)];
    }
    /// <summary>
    /// A single static audio settings object that the music and sound toggles below forward to.
    /// </summary>
    public static PelveZo.AudioManager myAudioManager = new PelveZo.AudioManager();
    /// <summary>
    /// Persists the coin first, then plays the sound, then notifies listeners with the freshly read
    /// total.
    /// </summary>
    public void AddACoin()
    {
        myCoinManager.AddACoin();
        SoundController._instance.Play_coinCollectionSound();
        if(OnCoinsChange != null)
        {
            OnCoinsChange(GetCoinsCount());
        }
    }
    public void AddCoins(int coinsToAdd)
    {
        myCoinManager.AddCoins(coinsToAdd);
        SoundController._instance.Play_coinCollectionSound();
        if (OnCoinsChange != null)
        {
            OnCoinsChange(GetCoinsCount());
        }
    }
    public bool HasCoins(int coinsLikeToUse)
    {
        return myCoinManager.HasCoins(coinsLikeToUse);
    }
    /// <summary>
    /// Spends the coins only when the balance covers them and returns whether it did. The change
    /// event is raised either way, with an unchanged total on failure.
    /// </summary>
    public bool CanUseCoins(int coinsUsed)
    {
        var temp = myCoinManager.CanUseCoins(coinsUsed);
        if(OnCoinsChange != null)
        {
            OnCoinsChange(GetCoinsCount());
        }
        return temp;
    }

    public int GetCoinsCount()
    {
        return myCoinManager.GetCoinsCount();
    }

    public MatchStats GetNextMatchStats()
    {
        return myMatchManager.GetNextMatchStats();
    }

    public void MatchWon()
    {
        myMatchManager.MatchWon();
    }

    public TeamInfo GetTeamByIndex(int requiredTeamInd)
    {
        return totalTeams[requiredTeamInd];
    }

    public void ToggleMusic()
    {
        myAudioManager.ToggleMusic();
    }
    public void ToggleSound()
    {
        myAudioManager.ToggleSound();
    }
    public bool IsMusic()
    {
        return myAudioManager.IsMusic();
    }
    public bool IsSound()
    {
        return myAudioManager.IsSound();
    }

    /// <summary>
    /// Spawns coinsCount coin objects at pos as children of this object. Zero or a negative count
    /// spawns none.
    /// </summary>
    public void GenerateCoins(int coinsCount, Vector3 pos)
    {
        for (int i = 0; i < coinsCount; i++)
        {
            Instantiate(coinPrefab, pos, Quaternion.identity, transform);
        }
    }

    /// <summary>
    /// Counts game overs across the session. GameEnded shows an interstitial on every even count.
    /// </summary>
    public static int gamePlayCounter = 0;
    /// <summary>
    /// _instance is set first because the state setter and the tournament helpers reach back
    /// through it. Both managers share myLevelManager, so scores and waves scale with the same
    /// level. Era 0 is unlocked on every launch.
    /// </summary>
    private void Awake()
    {
        _instance = this;
        MyGameState = GameState.Menu;
        myScoreManager = new ScoreManager(myLevelManager);
        myEnemyWavemanager = new EnemyWaveManager(myLevelManager);

        //Initial load
        GetEraInfo(0).UnlockEra();

        //If FirstTime
        if (PlayerPrefs.GetInt("FirstTimeTourSaver", 0) == 0)
        {
            // This flag marks installs that went through the first-launch branch, which keeps them
            // out of the merge branch below.
            PlayerPrefs.SetInt("GameNotAlreadyInstalled", 1);
            PlayerPrefs.SetInt("FirstTimeTourSaver", 1);
            // Unlocking generates the first bracket and saves it, so "TournamentInfo" exists
            // before any later load.
            myTournamentManager.UnlockFirstTournament();
            SaveTournamentsDetails();
        }
        else
        {
            //Add new tournaments if any if old user
            if(PlayerPrefs.GetInt("AnotherFirstTimeTourSaver1", 0) == 0 && PlayerPrefs.GetInt("GameNotAlreadyInstalled",0)==0)
            {
                PlayerPrefs.SetInt("AnotherFirstTimeTourSaver1", 1);
                // Keeps the inspector-serialized manager before the load replaces
                // myTournamentManager with the saved one.
                var oldTourList = myTournamentManager;
                myTournamentManager = new TournamentManager();
                LoadTournamentsDetails();
                for (int i = myTournamentManager.allTournaments.Count; i < oldTourList.allTournaments.Count; i++)
                {
                    myTournamentManager.allTournaments.Add(oldTourList.allTournaments[i]);
                }
                // The tournament at index 9 gets price 1000 unless the saved data already has it
                // unlocked. This assumes the merged list has at least 10 entries.
                if (!myTournamentManager.allTournaments[9].isUnLocked)
                {
                    myTournamentManager.allTournaments[9].tournamentPrice = 1000;
                }
                SaveTournamentsDetails();
            }
            // Returning users always load the saved brackets, replacing the inspector-defined
            // list.
            LoadTournamentsDetails();
        }
    }
    public void LoadTournamentsDetails()
    {
        myTournamentManager = JsonUtility.FromJson<TournamentManager>(PlayerPrefs.GetString("TournamentInfo", string.Empty));
    }
    public void SaveTournamentsDetails()
    {
        // The whole tournament manager, including every bracket and unlock flag, is written as one
        // JSON string.
        var toSaveData = JsonUtility.ToJson(myTournamentManager);
        PlayerPrefs.SetString("TournamentInfo", toSaveData);
    }

    public string resData = string.Empty;
    public ResponseInfo myinfo = new ResponseInfo();
    private void ConvertJson(string datJS)
    {
        myinfo = JsonUtility.FromJson<ResponseInfo>(datJS);
    }
    public Image img;
    /// <summary>
    /// Fetches a JSON list and then downloads each entry's icon into a sprite. A failed request
    /// leaves myinfo as it was. A failed icon leaves that entry without a sprite.
    /// </summary>
    IEnumerator check()
    {
        string url = "http://projects.example/adsPanel/API/getAllApps?app_id=YOUR_APP_ID";
        using (WWW www = new WWW(url))
        {
            yield return www;
            if (www.error == null) //new check
            {
                ConvertJson(www.text);
            }
        }
        if (myinfo.data.Length>0)
        {
            for (int i = 0; i < myinfo.data.Length; i++)
            {
                url = myinfo.data[i].icon;
                using (WWW www = new WWW(url))
                {
                    yield return www;
                    if (www.error == null) //new check
                    {
                        // The sprite covers the whole downloaded texture, with its pivot at the
                        // bottom-left corner.
                        myinfo.data[i].iconSprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0, 0));
                    }
                }
            }
        }
    }
    private void PopulateDataToUI(ResponseData[] responseData)
    {
        for (int i = 0; i < responseData.Length; i++)
        {
        }
    }



    /// <summary>
    /// Public and serializable, so the inspector-configured list is the starting data until Awake
    /// loads or merges the saved one.
    /// </summary>
    public TournamentManager myTournamentManager = new TournamentManager();


    public LevelManager myLevelManager = new LevelManager();
    private CoinManager myCoinManager = new CoinManager();
    private MatchManager myMatchManager = new MatchManager();
    /// <summary>
    /// totalTeams, totalTeamsCostumes and totalBats are indexed by the saved selection indices, so
    /// their order defines what each index means.
    /// </summary>
    public List<TeamInfo> totalTeams = new List<TeamInfo>();
    public List<TeamCostumeInfo> totalTeamsCostumes = new List<TeamCostumeInfo>();
    public List<BatInfo> totalBats = new List<BatInfo>();
    public List<Sprite> allBalls = new List<Sprite>();
    public void StartGame()
    {
        MyGameState = GameState.GamePlay;
    }
    public void GameOver()
    {
        MyGameState = GameState.GameOver;
    }



    [SerializeField]
    private EraManager allEras = new EraManager();
    /// <summary>
    /// Indices at or past the era count are ignored. The 250-coin reward is given only when the era
    /// was still locked. For example, a locked era 2 is unlocked and adds 250 coins, and a second
    /// call adds nothing.
    /// </summary>
    public void UnlockEra(int givenEraIndex)
    {
        if (givenEraIndex < allEras.totalEras.Length)
        {
            if (!allEras.totalEras[givenEraIndex].IsUnlocked())
            {
                allEras.totalEras[givenEraIndex].UnlockEra();
                AddCoins(250);
            }
        }
    }
    /// <summary>
    /// Reached through MyGameState = GameOver. The current score is cleared, the game-over UI and
    /// sound run, and a running tournament is reset as a loss. The counter then rises, so counts 2,
    /// 4 and 6 show an interstitial while 1 and 3 do not.
    /// </summary>
    public void GameEnded()
    {
        Debug.Log("Gameover");
        myScoreManager.ResetScores();
        UIManager._instance.GameOver();
        SoundController._instance.Play_gameOverSound();
        PlayerLostTheMatch();
        gamePlayCounter += 1;
        if(gamePlayCounter % 2 == 0)
        {
            AdManager.Instance.ShowInterstitial();
        }
    }
    public int GetHighScore()
    {
        return myScoreManager.GetHighScore();
    }
    public int GetScore()
    {
        return myScoreManager.GetScore();
    }
    public EnemyWave GetEnemyWave()
    {
        return myEnemyWavemanager.GetEnemyWave();
    }
    public void LevelUp()
    {
        MyGameState = GameState.LevelUp;
    }
    /// <summary>
    /// Reached only through MyGameState = LevelUp. The match is recorded before the level rises,
    /// and the UI continues afterwards.
    /// </summary>
    void LevelCompleted()
    {
        MatchWon();
        myLevelManager.IncreaseLevel();
        UIManager._instance.ContinueToNextLevel();
    }
    /// <summary>
    /// Add Score
    /// </summary>
    /// <param name="isHeadShot"></param>
    public void AddScores(bool isHeadShot)
    {
        // The flash starts before scoring, and the score itself is doubled for a head shot inside
        // ScoreManager.
        if (isHeadShot)
        {
            ShowHeadShotFlash();
        }
        myScoreManager.AddScore(isHeadShot);
    }

    public PowerUpText powerUpText;
    public void ShowPowerUp(int value , Vector3 pos)
    {
        powerUpText.ShowPower(value, pos);
    }
    public GameObject smokePrefab;
    public void ShowSmoke(Vector3 pos)
    {
        // The smoke shrinks to 0.1 scale and fades out over 0.4 seconds. It is destroyed when the
        // fade completes.
        var temp = Instantiate(smokePrefab, pos, Quaternion.identity,transform);
        LeanTween.scale(temp, Vector3.one * 0.1f, 0.4f);
        LeanTween.alpha(temp, 0, 0.4f).setOnComplete(()=> { Destroy(temp); });
    }
    public GameObject shotCirclePrefab;
    public void ShowShotCircle(Vector3 pos)
    {
        var temp = Instantiate(shotCirclePrefab, pos, Quaternion.identity, transform);
        // The shot circle exists for only 0.1 seconds.
        Destroy(temp,0.1f);
    }
    public GameObject headShotFlashPanel;
    public GameObject hitCirclePrefab;
    public void ShowHitCircle(Vector3 pos)
    {
        // The fade takes 0.3 seconds while the scale takes 0.4 seconds. Destruction is tied to the
        // longer scale tween, so it happens after the fade has finished.
        var temp = Instantiate(hitCirclePrefab, pos, Quaternion.identity, transform);
        LeanTween.alpha(temp, 0, 0.3f);
        LeanTween.scale(temp, Vector3.one * 0.2f, 0.4f).setOnComplete(()=>{ Destroy(temp); });
        GenerateMallets(pos);
    }
    public GameObject dustParticlesPrefab;
    public GameObject malletsPrefab;
    public GameObject coinPrefab;
    public void ShowHeadShotFlash()
    {
        headShotFlashPanel.SetActive(true);
        // After fading to 0 over 0.75 seconds, alpha is set back to 0.6 and the panel is hidden.
        // The next activation therefore starts at 0.6 alpha again.
        LeanTween.alpha(headShotFlashPanel.GetComponent<RectTransform>(), 0, 0.75f).setOnComplete(() => {
            var col = headShotFlashPanel.GetComponent<Image>().color;
            col.a = 0.6f;
            headShotFlashPanel.GetComponent<Image>().color = col;
            headShotFlashPanel.SetActive(false);
        });
    }
    public void ShowDustParticles(Vector3 pos)
    {
        // The integer Random.Range excludes its upper bound, so 2 or 3 particles spawn. Each gets
        // an upward push of 0 to 50 and a scale of 0.1 to 0.3.
        var count = UnityEngine.Random.Range(2, 4);
        for (int i = 0; i < count; i++)
        {
            var temp = Instantiate(dustParticlesPrefab, pos, Quaternion.identity,transform);
            temp.transform.localScale = Vector3.one * UnityEngine.Random.Range(0.1f, 0.3f);
            // The sideways push is -50 to 50, so particles scatter to both sides.
            temp.GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-1f, 1f)*50, UnityEngine.Random.Range(0f, 1f) * 50));
            LeanTween.alpha(temp, 0, 0.35f).setOnComplete(() => { Destroy(temp); });
        }
    }
    public void GenerateMallets(Vector3 pos)
    {
        // Spawns 5 to 9 mallets, each scaled between 0.1 and 0.5.
        var count = UnityEngine.Random.Range(5, 10);
        for (int i = 0; i < count; i++)
        {
            var temp = Instantiate(malletsPrefab, pos, Quaternion.identity, transform);
            temp.transform.localScale = Vector3.one * UnityEngine.Random.Range(0.1f, 0.5f);
            // Sideways force is -150 to 150; upward force is 0 to 175.
            temp.GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-1f, 1f) * 150, UnityEngine.Random.Range(0f, 1f) * 175));
            // After 4 seconds the physics components are removed, so each mallet stops moving and
            // colliding. The object itself is not destroyed here.
            Destroy(temp.GetComponent<Rigidbody2D>(),4);
            Destroy(temp.GetComponent<Collider2D>(),4);
        }
    }
    public FollowTarget myCam;
    public void ShakeCamera()
    {
        myCam.ShakeCamera();
    }

    /// <summary>
    /// Era's Manipulation
    /// </summary>
    public EraInfo GetEraInfo(int index)
    {
        return allEras.totalEras[index];
    }
    public bool IsEraUnlocked(int index)
    {
        return allEras.totalEras[index].IsUnlocked();
    }
    public void SelectEra(int eraIndex)
    {
        PlayerPrefs.SetInt("SelectedEra", eraIndex);
        GameController._instance.ChangeEra();
    }
    /// <summary>
    /// The era follows the selected tournament index, not the "SelectedEra" preference. Indices
    /// below DoubleSidedTower's value use era 0, that value uses era 1, StaircaseMadness's value
    /// uses era 2, and anything else uses era 3.
    /// </summary>
    public EraInfo GetSelectedEra()
    {
        if (GetSelectedTournamentIndex() < (int)TournamentMode.Type.DoubleSidedTower)
        {
            return allEras.totalEras[0];
        }
        else if (GetSelectedTournamentIndex() == (int)TournamentMode.Type.DoubleSidedTower)
        {
            return allEras.totalEras[1];
        }
        else if (GetSelectedTournamentIndex() == (int)TournamentMode.Type.StaircaseMadness)
        {
            return allEras.totalEras[2];
        }
        return allEras.totalEras[3];
    }
    /// <summary>
    /// The player's default bullet follows "SelectedGunEra", while the enemy's bullet below follows
    /// "SelectedEra", so the two can come from different eras.
    /// </summary>
    public Sprite GetDefaultBullet()
    {
        return allEras.totalEras[PlayerPrefs.GetInt("SelectedGunEra", 0)].defaultBulletSprite;
    }
    public Sprite GetEnemyDefaultBullet()
    {
        return allEras.totalEras[PlayerPrefs.GetInt("SelectedEra", 0)].defaultBulletSprite;
    }
    int selectedEra;
    int selectedGunIndex , selectedGunEraIndex;
    /// <summary>
    /// Both values come from PlayerPrefs and default to 0 when unset.
    /// </summary>
    public void GetSelectedGunIndex(ref int gunEraIndex, ref int gunIndex)
    {
        gunEraIndex = PlayerPrefs.GetInt("SelectedGunEra", 0);
        gunIndex = PlayerPrefs.GetInt("SelectedGun", 0);
    }
    public Sprite GetEraPlayer()
    {
        return allEras.totalEras[PlayerPrefs.GetInt("SelectedGunEra", 0)].playerSprite;
    }
    public int GetSelectedEraIndex()
    {
        return PlayerPrefs.GetInt("SelectedEra", 0);
    }

    public GameObject eraSelectionPanel;
    public GameObject GetRandomPropSpriteOfCurrentEra(Transform newParent)
    {
        return GetSelectedEra().GetRandomPropSprite(newParent);
    }
    public void NavigateEraPanelToIndex(int eraIndex)
    {
        // The target index goes into a static field before the panel is activated.
        EraSelection.navigateToIndex = eraIndex;
        eraSelectionPanel.SetActive(true);
    }
    public GameObject CustomInstantiate(GameObject goToIns , Transform newParent)
    {
        // The copy is placed at the world origin under newParent with no rotation.
        return Instantiate(goToIns, Vector3.zero, Quaternion.identity, newParent);
    }

    ScoreManager myScoreManager;
    EnemyWaveManager myEnemyWavemanager;
}
[System.Serializable]
public class CoinManager
{
    int coins;
    public void AddACoin()
    {
        coins = GetCoinsCount() + 1;
        PlayerPrefs.SetInt("MyCoins", coins);
    }
    public void AddCoins(int coinsToAdd)
    {
        coins = GetCoinsCount() + coinsToAdd;
        PlayerPrefs.SetInt("MyCoins", coins);
    }
    public bool HasCoins(int coinsLikeToUse)
    {
        if(coinsLikeToUse <= GetCoinsCount())
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// The GetCoinsCount call in the condition reloads coins before the subtraction. For example,
    /// with 300 saved, spending 250 saves 50 and returns true. Spending 400 returns false and
    /// changes nothing.
    /// </summary>
    public bool CanUseCoins(int coinsUsed)
    {
        if(coinsUsed <= GetCoinsCount())
        {
            coins -= coinsUsed;
            PlayerPrefs.SetInt("MyCoins", coins);
            return true;
        }
        return false;
    }
    public int GetCoinsCount()
    {
        coins = PlayerPrefs.GetInt("MyCoins", 0);
        return coins;
    }
}
[System.Serializable]
public class LevelManager
{
    int currentLevel = 1;
    public int GetCurrentLevel()
    {
        currentLevel = PlayerPrefs.GetInt("AchievedLevel", 1);
        return currentLevel;
    }
    public void IncreaseLevel()
    {
        currentLevel = PlayerPrefs.GetInt("AchievedLevel", 1);
        currentLevel += 1;
        PlayerPrefs.SetInt("AchievedLevel", currentLevel);
    }
}
[System.Serializable]
public class EnemyWaveManager
{
    public EnemyWaveManager(LevelManager levelManager)
    {
        this.levelManager = levelManager;
        enemyWave.numberOfEnemies = 4;
        enemyWave.bossHealth = 6;
    }
    LevelManager levelManager;
    EnemyWave enemyWave = new EnemyWave();
    /// <summary>
    /// The base of 4 enemies and 6 boss health is reset on each call, and the same EnemyWave
    /// instance is returned every time. At level 7, 7/3 is 2, giving 6 enemies and 6 + 14 = 20 boss
    /// health. From level 27 on, the bonus becomes a random 7 to 9, giving 11 to 13 enemies. The
    /// clamp caps boss health at 6 + 94 = 100.
    /// </summary>
    public EnemyWave GetEnemyWave()
    {
        enemyWave.numberOfEnemies = 4;
        enemyWave.bossHealth = 6;
        var level = levelManager.GetCurrentLevel() / 3;
        if (level + enemyWave.numberOfEnemies >= 13)
        {
            level = UnityEngine.Random.Range(7, 10);
        }
        enemyWave.numberOfEnemies += level;
        var bossHealth = levelManager.GetCurrentLevel() * 2;
        bossHealth = Mathf.Clamp(bossHealth, 0, 94);
        enemyWave.bossHealth += bossHealth;
        return enemyWave;
    }
}
[System.Serializable]
public class ScoreManager
{
    int score;int highScore;
    public ScoreManager(LevelManager levelManager)
    {
        this.levelManager = levelManager;
        highScore = PlayerPrefs.GetInt("HighScore", 0);
    }
    LevelManager levelManager;
    /// <summary>
    /// Points equal the current level, doubled for a head shot. For example, level 5 gives 5, or 10
    /// for a head shot.
    /// </summary>
    public void AddScore(bool isHeadShot)
    {
        var curLevel = levelManager.GetCurrentLevel();
        if (isHeadShot)
        {
            curLevel *= 2;
        }
        ScoreUI._instance.ShowScore(curLevel);
        SetScore(curLevel);
    }
    void SetScore(int newScore)
    {
        // The running score is re-read from PlayerPrefs before adding. A new best is saved and
        // posted to the leaderboard, and it is compared against the high score loaded in the
        // constructor.
        score = GetScore();
        score += newScore;
        PlayerPrefs.SetInt("Score",score );
        if(score > highScore)
        {
            highScore = score;
            PlayerPrefs.SetInt("HighScore", highScore);
            Leaderboards.instance.AddScoreToLeaderBorad(highScore);
        }
    }
    public int GetHighScore()
    {
        return PlayerPrefs.GetInt("HighScore", 0);
    }
    /// <summary>
    /// Only the current score is cleared. The high score is kept.
    /// </summary>
    public void ResetScores()
    {
        score = 0;
        PlayerPrefs.SetInt("Score", score);
    }
    public int GetScore()
    {
        return PlayerPrefs.GetInt("Score", 0);
    }
}
[System.Serializable]
public class EraManager
{
    int unlockedEra = 1;
    /// <summary>
    /// Four slots, matching the era indices 0 to 3 that GetSelectedEra can return.
    /// </summary>
    public EraInfo[] totalEras = new EraInfo[4];
}
[System.Serializable]
public class EraInfo
{
    public string EraName = string.Empty;
    public Sprite playerSprite;
    public bool isUnlocked;
    /// <summary>
    /// The unlock is keyed by EraName, and IsUnlocked reads that key rather than the isUnlocked
    /// field. Eras sharing a name therefore share their unlock state.
    /// </summary>
    public void UnlockEra()
    {
        PlayerPrefs.SetInt("IsEraUnlocked" + EraName, 1);
        isUnlocked = true;
    }

    public Sprite defaultBulletSprite;
    public Sprite singleStairSprite;
    public Sprite stairBGSprite;
    public bool haveMultipleStairs;
    public Sprite[] multipleSingleStairs = new Sprite[4];
    public AudioClip eraBGMusic;
    public string eraColorCode = string.Empty;
    public List<GameObject> eraPropsGOs = new List<GameObject>();

    /// <summary>
    /// With multiple stairs, one of the four array slots is picked at random, so all of them should
    /// be filled.
    /// </summary>
    public Sprite GetSingleStairSprite()
    {
        if (!haveMultipleStairs)
        {
            return singleStairSprite;
        }
        return multipleSingleStairs[UnityEngine.Random.Range(0, multipleSingleStairs.Length)];
    }

    public GameObject GetRandomPropSprite(Transform newParent)
    {
        // Instantiates a random prop prefab at the origin under newParent, through the GameManager
        // singleton.
        return GameManager._instance.CustomInstantiate(eraPropsGOs[UnityEngine.Random.Range(0, eraPropsGOs.Count)],newParent);
    }

    public bool IsUnlocked()
    {
        return PlayerPrefs.GetInt("IsEraUnlocked" + EraName, 0) == 1;
    }
}
[System.Serializable]
public class GunInfo
{
    public string gunName = string.Empty;
    public Sprite gunSprite;
    public Sprite bulletSprite;
    public WeaponType myType;
    public float range= 2;//in Units
    public int damage = 1;
    public int bulletCount = 1;
    public AudioClip mySound;
    public AudioClip myReloadSound;
    /// <summary>
    /// The unlock key is built from the gun sprite's name, and GetNameOfWeapon also overwrites
    /// gunName with it. A gun needs a sprite before either call.
    /// </summary>
    public void UnlockGun()
    {
        PlayerPrefs.SetInt("IsGunUnlocked" + GetNameOfWeapon(), 1);
    }
    public bool IsUnlocked()
    {
        return PlayerPrefs.GetInt("IsGunUnlocked" + GetNameOfWeapon(), 0) == 1;
    }
    public string GetNameOfWeapon()
    {
        gunName = gunSprite.name;
        return gunName;
    }
}
[System.Serializable]
public class BatInfo
{
    public Sprite myBatSprite;
    public float stroke, range, power;
    public int batPrice = 250;
    /// <summary>
    /// Unlocks are keyed by the bat sprite's name plus "IsUnlocked", so bats sharing a sprite share
    /// their unlock state.
    /// </summary>
    public bool IsUnlocked()
    {
        if (PlayerPrefs.GetInt(myBatSprite.name + "IsUnlocked", 0) == 1)
        {
            return true;
        }
        return false;
    }
    public void UnlockTheBat()
    {
        PlayerPrefs.SetInt(myBatSprite.name + "IsUnlocked", 1);
    }
}


public enum TournamentPoolLevel { Quarter, Semi , Final }
[System.Serializable]
public class TournamentManager
{
    public List<SingleTournament> allTournaments = new List<SingleTournament>();


    /// <summary>
    /// Both match handlers act on the tournament whose index is currently saved as selected.
    /// </summary>
    public void WonTheMatch()
    {
        var curTourIndex = GameManager._instance.GetSelectedTournamentIndex();
        allTournaments[curTourIndex].MatchWonByPlayer();
    }

    public void ResetAllTournamentsData()
    {
        for (int i = 0; i < allTournaments.Count; i++)
        {
            allTournaments[i].ResetTournamentData();
        }
    }

    public void LostTheMatch()
    {
        var curTourIndex = GameManager._instance.GetSelectedTournamentIndex();
        allTournaments[curTourIndex].MatchLostByPlayer();
    }

    public void WonCurrentTournament(int curTourIndex)
    {
        allTournaments[curTourIndex].isTourOver = true;
        SoundController._instance.Play_TournamentWon();
    }

    public void UnlockFirstTournament()
    {
        allTournaments[0].UnlockTheTournament();
    }
}
/// <summary>
/// Each tournament is a fixed bracket of 4 quarter-final matches, 2 semi-final matches and 1 final,
/// seeded with 8 teams.
/// </summary>
[System.Serializable]
public class SingleTournament
{
    public string tournamentName = string.Empty;
    public SinglePoolMatches quaterfinal = new SinglePoolMatches(4);
    public SinglePoolMatches semiFinal = new SinglePoolMatches(2);
    public SinglePoolMatches final = new SinglePoolMatches(1);
    public int tournamentPrice = 500;

    public bool isTourOver = false;
    public TeamInfo winnerTeam;
    public bool isUnLocked;

    public void UnlockTheTournament()
    {
        isUnLocked = true;
        GenerateTeamsForTournament();
    }

    public void ResetTournamentData()
    {
        quaterfinal.ResetMatches();
        semiFinal.ResetMatches();
        final.ResetMatches();
        isTourOver = false;
        isUnLocked = false;
        winnerTeam = null;
    }

    /// <summary>
    /// Each win advances whichever pool is first still unfinished. The player's match is won and
    /// the other matches get random winners. Quarter-final winners 0 and 1, and 2 and 3, meet in
    /// the semis, and the semi winners meet in the final. Saving at the end persists every branch.
    /// </summary>
    public void MatchWonByPlayer()
    {
        UIManager._instance.FirstMatchWon();
        
        if (!quaterfinal.poolMatchesEnded)
        {
            UIManager._instance.UpdateWonStatement("Conratulations!!! You are qualified for semi finals");
            quaterfinal.MatchWonByPlayer();
            semiFinal.totalMatchesInPool[0].teamA = quaterfinal.totalMatchesInPool[0].winningTeam;
            semiFinal.totalMatchesInPool[0].teamB = quaterfinal.totalMatchesInPool[1].winningTeam;
            semiFinal.totalMatchesInPool[1].teamA = quaterfinal.totalMatchesInPool[2].winningTeam;
            semiFinal.totalMatchesInPool[1].teamB = quaterfinal.totalMatchesInPool[3].winningTeam;
        }
        else if (!semiFinal.poolMatchesEnded)
        {
            UIManager._instance.UpdateWonStatement("Conratulations!!! You are qualified for final");
            semiFinal.MatchWonByPlayer();
            final.totalMatchesInPool[0].teamA = semiFinal.totalMatchesInPool[0].winningTeam;
            final.totalMatchesInPool[0].teamB = semiFinal.totalMatchesInPool[1].winningTeam;
        }
        else 
        {
            UIManager._instance.UpdateWonStatement("Conratulations!!! You have won the tournament");
            UIManager._instance.ShowTounamentPanel();
            final.MatchWonByPlayer();
            winnerTeam = final.totalMatchesInPool[0].winningTeam;
            // This call is what marks the tournament over and may unlock the next one.
            GameManager._instance.WonCurrentTournament();
        }
        GameManager._instance.SaveTournamentsDetails();
    }
    /// <summary>
    /// A loss clears every pool and redraws the teams. It keeps isUnLocked and isTourOver, unlike
    /// ResetTournamentData.
    /// </summary>
    public void MatchLostByPlayer()
    {
        ResetTournament();
    }

    /// <summary>
    /// Builds a pool of every team index except the player's, adds 7 random distinct picks to the
    /// player's team, then pairs the 8 randomly into the quarter-finals. totalTeams must hold at
    /// least 8 teams including the selected one.
    /// </summary>
    public void GenerateTeamsForTournament()
    {
        List<int> tempList = new List<int>();
        for (int i = 0, j = GameManager._instance.totalTeams.Count; i < j; i++)
        {
            tempList.Add(i);
        }
        // List.Remove drops the selected index by value, so the player's team cannot be drawn a
        // second time.
        tempList.Remove(GameManager._instance.GetSelectedTeamIndex());
        List<int> tempTeams = new List<int>();
        tempTeams.Add(GameManager._instance.GetSelectedTeamIndex());
        for (int i = 0; i < 7; i++)
        {
            int pickIndex = UnityEngine.Random.Range(0, tempList.Count);
            tempTeams.Add(tempList[pickIndex]);
            tempList.RemoveAt(pickIndex);
        }

        for (int i = 0; i < quaterfinal.totalMatchesInPool.Length; i++)
        {
            int pickIndex = UnityEngine.Random.Range(0, tempTeams.Count);
            quaterfinal.totalMatchesInPool[i].teamA = GameManager._instance.totalTeams[tempTeams[pickIndex]];
            tempTeams.RemoveAt(pickIndex);
            pickIndex = UnityEngine.Random.Range(0, tempTeams.Count);
            quaterfinal.totalMatchesInPool[i].teamB = GameManager._instance.totalTeams[tempTeams[pickIndex]];
            tempTeams.RemoveAt(pickIndex);
        }
        GameManager._instance.SaveTournamentsDetails();
    }
    public void GetTournamentInfo()
    {

    }
   
    public void ResetTournament()
    {
        quaterfinal.ResetMatches();
        semiFinal.ResetMatches();
        final.ResetMatches();
        GenerateTeamsForTournament();
    }
}
[System.Serializable]
public class SinglePoolMatches
{
    public TournamentMatch[] totalMatchesInPool;
    public TournamentPoolLevel matchLevel;
    public SinglePoolMatches(int totalMatches)
    {
        totalMatchesInPool = new TournamentMatch[totalMatches];
    }
    public bool poolMatchesEnded = false;
    /// <summary>
    /// The pool is marked ended after one call. In every match that contains the selected team
    /// index, that team wins, and every other match gets a random winner.
    /// </summary>
    public void MatchWonByPlayer()
    {
        poolMatchesEnded = true;
        var playerIndex = GameManager._instance.GetSelectedTeamIndex();
        for (int i = 0; i < totalMatchesInPool.Length; i++)
        {
            if (!totalMatchesInPool[i].IsPlayersTeamThenWon(playerIndex))
            {
                totalMatchesInPool[i].RandomTeamWin();
            }
        }
    }
   
    /// <summary>
    /// Matches are replaced with fresh objects, so both teams and the winner start unset.
    /// </summary>
    public void ResetMatches()
    {
        poolMatchesEnded = false;
        for (int i = 0; i < totalMatchesInPool.Length; i++)
        {
            totalMatchesInPool[i] = new TournamentMatch();
        }
    }
}
[System.Serializable]
public class TournamentMatch
{
    public TeamInfo teamA;
    public TeamInfo teamB;
    public TeamInfo winningTeam;
    public void RandomTeamWin()
    {
        // The integer Random.Range returns 0 or 1, so each side wins half the time.
        var teamIndex = UnityEngine.Random.Range(0, 2);
        if (teamIndex == 0)
        {
            TeamBWon();
        }
        else
        {
            TeamAWon();
        }
    }
    /// <summary>
    /// Team A is checked first. Deciding the winner is a side effect of this check, not only of the
    /// true result.
    /// </summary>
    public bool IsPlayersTeamThenWon(int playerIndex)
    {
        if (teamA.index == playerIndex)
        {
            TeamAWon();
            return true;
        }
        else if (teamB.index == playerIndex)
        {
            TeamBWon();
            return true;
        }
        return false;
    }

    public void TeamAWon()
    {
        winningTeam = teamA;
    }
    public void TeamBWon()
    {
        winningTeam = teamB;
    }
}

[System.Serializable]
public class TeamCostumeInfo
{
    public int index;
    public Sprite teamCostumeSprite;
}
