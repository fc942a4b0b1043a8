/*
 * Drives the game's on-screen panels from one scene object, which stores itself in a static
 * instance on Awake and listens for coin changes while enabled. On Start it shows the current coin
 * count and the first-run team selection panel, and opens the tournament panel if the static
 * shouldShowTournamentUI flag was set before the scene loaded. Gameplay code calls its public
 * methods to show stats, revive, game-over, win and reward panels, and buttons call the rest.
 * PlayerPrefs keys make the rate prompt, team selection and post-first-win tournament prompt
 * one-time events.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Static, so it keeps its value across RestartGame's scene reload; FirstMatchWon or
    /// ShowTounamentPanel set it, and the next Start reads and clears it.
    /// </summary>
    public static bool shouldShowTournamentUI;

    public static UIManager _instance = null;
    public GameObject gameOverPanel, scoreText, revivePanel;
    public GameObject musicOnGo, musicOffGo, soundOnGo, SoundOffGo, bossKillRewardPanel;
    public GameObject rateUsPanel;

    public GameObject scoreBGGO, targetPanelGO, wonPanelGO;
    public GameObject teamSelectionPanelGO;
    public GameObject teamSelectionPanelCloseGO;
    public GameObject tournamentPanelGO;
    public GameObject godRaysGO;
    public GameObject partyPoperGO;
    public GameObject flashSixerGO; 

    public Text coinText, bestScoreTxt, targetAndBallsTxt, wonPanelTxt;

    public ReviveUI myReviveUI;
    #region Event Handlers

    /// <summary>
    /// Each on/off icon pair shows one icon matching the audio manager's state whenever this object
    /// is enabled; the subscription is undone in OnDisable.
    /// </summary>
    private void OnEnable()
    {
        GameManager.OnCoinsChange += OnCoinChange;
        musicOffGo.SetActive(!GameManager.myAudioManager.IsMusic());
        musicOnGo.SetActive(GameManager.myAudioManager.IsMusic());
        SoundOffGo.SetActive(!GameManager.myAudioManager.IsSound());
        soundOnGo.SetActive(GameManager.myAudioManager.IsSound());
    }

    public void ShowBossKillRewardPanel()
    {
        bossKillRewardPanel.SetActive(true);
    }


    public void FlashSixer()
    {
        flashSixerGO.SetActive(true);
        // Invoke looks up DisableSixer by name, so renaming that method stops the hide without a
        // compile error.
        Invoke("DisableSixer", 0.5f);
    }
    void DisableSixer()
    {
        flashSixerGO.SetActive(false);
    }

    public void ShowRevivalScreen(bool isBall)
    {
        // Mode is passed before the panel activates so it shows the right content when it appears.
        myReviveUI.IsBall(isBall);
        revivePanel.SetActive(true);
    }

    #endregion
    private void OnDisable()
    {
        GameManager.OnCoinsChange -= OnCoinChange;
    } //unsubscribing from event

    private void OnCoinChange(int updatedCoinCount)
    {
        coinText.text = updatedCoinCount.ToString();
    }

    void Awake()
    {
        _instance = this;
    }

    private void Start()
    {
        // Seeded here because OnCoinChange only runs when the count changes.
        coinText.text = GameManager._instance.GetCoinsCount().ToString();
        ShowTeamSelectionPanel();
        if (shouldShowTournamentUI)
        {
            // Cleared before opening so one request opens the panel once.
            shouldShowTournamentUI = false;
            tournamentPanelGO.SetActive(true);
        }
    }
    #region Utility Methods
    public void StartGame()
    {
        ShowMatchStats();
        scoreBGGO.SetActive(true);
        scoreText.SetActive(true);
        TargetAndBallsUI._instance.ShowTargetAndScore();
    }

    public void StatsShowedToPlayer()
    {
        // Gameplay state begins only here, not in StartGame, so play waits until the stats have
        // been shown.
        GameManager.MyGameState = GameState.GamePlay;
    }

    public void GameOver()
    {
        bestScoreTxt.text = GameManager._instance.GetHighScore().ToString();
        gameOverPanel.SetActive(true);
    }
    public void RestartGame()
    {
        // Loads build index 0; instance fields reset, but static flags keep their values.
        SceneManager.LoadScene(0);
    }

    public void GoToGunStore()
    {
        GameManager.MyGameState = GameState.Store;
    }

    public void ContinueToNextLevel()
    {
        GameController.isLevelUp = true;
        wonPanelGO.SetActive(true);
    }

    public void UpdateWonStatement(string wonText)
    {
        wonPanelTxt.text = wonText;
    }

    #endregion

    #region Button Methods
    public void ToggleMusic()
    {
        GameManager.myAudioManager.ToggleMusic();
        SoundController._instance.ToggleMusic();
    }
    public void ToggleSound()
    {
        GameManager.myAudioManager.ToggleSound();
    }
    #endregion

    #region Sound Btn
    public void ShowQuitGamePanel()
    {
        SoundController._instance.Play_popupSound();
    }

    public void ShowInterstitialAd()
    {
        AdManager.Instance.ShowInterstitial();
    }

    public void PopUpSound()
    {
        SoundController._instance.Play_popupSound();
    }

    public void ButtonSound()
    {
        SoundController._instance.Play_buttonSound();
    }
    public void QuitGame()
    {
        Application.Quit();
    }

    public void Test_Add100Coins()
    {
        GameManager._instance.AddCoins(100);
    }
    public void Test_ResetGame()
    {
        // Erases every saved preference, including the one-time keys, so all first-run panels
        // return on next launch.
        PlayerPrefs.DeleteAll();
        Application.Quit();
    }

    public void ShowRateUsPanel()
    {
        // A missing key reads as 0; RateUs stores 1, after which the prompt never opens.
        if (PlayerPrefs.GetInt("HasRatedUs", 0) == 0)
        {
           rateUsPanel.SetActive(true);
        }
    }

    public void RateUs()
    {
        PlayerPrefs.SetInt("HasRatedUs", 1);
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.cricketgame");
    }

    public void ShowMatchStats()
    {
        MatchStats ms = GameController._instance.GetMatchStatsToShow();
        // With scoreNeeded 24 and ballsRemaining 12 the text becomes two lines, "Target:       24"
        // and "Balls:        12", padded to line up.
        targetAndBallsTxt.text = "Target:       " + ms.scoreNeeded.ToString();
        targetAndBallsTxt.text += "\nBalls:        " + ms.ballsRemaining.ToString();
        targetPanelGO.SetActive(true);
    }

    public void ShowTeamSelectionPanel()
    {
        // This key is not written here, so the panel reopens on every Start until other code sets
        // it.
        if (PlayerPrefs.GetInt("FistTimeTeamSelected", 0) == 0)
        {
            teamSelectionPanelGO.SetActive(true);
            // Hiding the close button forces a first selection;
            // SuccessfullySelectedTeamForFirstTime shows it again.
            teamSelectionPanelCloseGO.SetActive(false);
        }
    }
    public void HidePanelThroughAnimator(Animator givenAnimator)
    {
        // Hides through the animator's Show bool rather than SetActive, so the panel can play its
        // closing animation.
        givenAnimator.SetBool("Show", false);
    }

    public void MoreGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }

    public void FirstMatchWon()
    {
        // Only the first call ever sets the flag; later wins leave it unchanged.
        if(PlayerPrefs.GetInt("ShowTourAfter1stMatchWon",0)==0)
        {
            PlayerPrefs.SetInt("ShowTourAfter1stMatchWon", 1);
            shouldShowTournamentUI = true;
        }
    }

    public void ShowTounamentPanel()
    {
        // Takes effect on the next Start, not immediately.
        shouldShowTournamentUI = true;
    }
    #endregion

    #region Tournament Win
    public void WonTheTournament()
    {
        godRaysGO.SetActive(true);
        partyPoperGO.SetActive(true);
    }
    #endregion

    public void SuccessfullySelectedTeamForFirstTime()
    {
        teamSelectionPanelCloseGO.SetActive(true);
    }
}
