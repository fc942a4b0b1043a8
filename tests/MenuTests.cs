/*
 * Drives the main menu's panels through the scene harness: team choice and its confirmation,
 * buying and selecting bats, the tournament carousel and buying a tournament, eras, the gun
 * store's random unlock, settings and reset, and purchases refused when coins fall short. Most
 * tests preload PlayerPrefs and restart through Returning, so the scene opens as for a returning
 * player holding that value. Carousels move by a button press followed by a 0.35-second wait,
 * after which At checks which card sits in a slot.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : SceneTest
{
    [Fact]
    public void FirstTeamClosesThePanelALaterOneAsksAndRedrawsTheTournament()
    {
        Assert.False(IsActive("TeamCloseButton"));
        // A team missing from the first quarterfinal, so picking it shows whether the draw is
        // redone to take it in.
        int first = Outsider();
        Run("press TeamCard" + first);
        Assert.False(IsActive("TeamSelectionPanel"));
        Assert.Equal(first, GameManager._instance.GetSelectedTeamIndex());
        Assert.Contains(first, Draw());
        // The player's sprite becomes the chosen team's costume.
        Assert.Same(GameManager._instance.totalTeamsCostumes[first].teamCostumeSprite, Find<PlayerController>("Player").mySpriteRenderer.sprite);

        // Picking the team already held opens no warning.
        Run("press TeamsButton", "press TeamCard" + first);
        Assert.False(IsActive("WarningPanel"));
        int second = Outsider();
        Run("press TeamCard" + second);
        // A different team asks first, and the selection stays unchanged until the player agrees.
        Assert.True(IsActive("WarningPanel"));
        Assert.Equal(first, GameManager._instance.GetSelectedTeamIndex());

        Run("press WarningYesButton");
        Assert.Equal(second, GameManager._instance.GetSelectedTeamIndex());
        Assert.Contains(second, Draw());
        Assert.True(GameManager._instance.GetTourByIndex(0).isUnLocked);
        Assert.Same(GameManager._instance.totalTeamsCostumes[second].teamCostumeSprite, Find<PlayerController>("Player").mySpriteRenderer.sprite);
        Assert.True(Find<CricketTeamSelectionTeamInfo>("TeamCard" + second).selectedImage.activeSelf);
        Assert.False(Find<CricketTeamSelectionTeamInfo>("TeamCard" + first).selectedImage.activeSelf);
        // Once a team is held, the team panel can be closed without choosing.
        Assert.True(IsActive("TeamCloseButton"));
    }

    [Fact]
    public void BatCardShowsItsSpecsAndBuysOrSelects()
    {
        // 250 coins, exactly the price of bat 1, as the coin text falling to 0 after buying shows.
        Returning("MyCoins", 250);
        Run("press BatsButton", "press BatCard1");
        Assert.Equal(new[] { "7", "7", "8", "BUY" }, new[] { "StrokeText", "RangeText", "PowerText", "BuySelectText" }.Select(TextOf));

        Run("press BuySelectButton");
        Assert.False(IsActive("BatInfoPanel"));
        Assert.Equal("0", TextOf("CoinText"));
        Assert.True(GameManager._instance.GetBatByIndex(1).IsUnlocked());
        Assert.Equal(1, GameManager._instance.GetSelectedBatIndex());
        Assert.Equal("Bat_Kashmir", Find<SpriteRenderer>("Bat").sprite.name);

        // An owned bat offers SELECT instead of BUY, and selecting it swaps the bat sprite without
        // spending.
        Run("press BatCard0");
        Assert.Equal("SELECT", TextOf("BuySelectText"));
        Run("press BuySelectButton");
        Assert.Equal("Bat_Willow", Find<SpriteRenderer>("Bat").sprite.name);
        Assert.True(Find<BatSelectionUIInfo>("BatCard0").selectedImage.activeSelf);
        Assert.False(Find<BatSelectionUIInfo>("BatCard1").selectedImage.activeSelf);
    }

    [Fact]
    public void TournamentPanelOpensOnTheSelectedCardSlidesAndBuysTheNextOne()
    {
        // Rewrites the saved tournaments so tournament 1 has a drawn quarterfinal and tournaments
        // 0 and 1 are both over, which lets tournament 2 be bought later. Tournament 1 is saved as
        // the selected one.
        var saved = JsonUtility.FromJson<TournamentManager>(PlayerPrefs.GetString("TournamentInfo"));
        saved.allTournaments[1].quaterfinal = saved.allTournaments[0].quaterfinal;
        saved.allTournaments[0].isTourOver = saved.allTournaments[1].isUnLocked = saved.allTournaments[1].isTourOver = true;
        PlayerPrefs.SetString("TournamentInfo", JsonUtility.ToJson(saved));
        PlayerPrefs.SetInt("selectedTournamentIndex", 1);
        Returning("MyCoins", 500);
        Run("press TournamentsButton");
        var ui = Find<CricketTournamentSelectionUI>("TournamentPanel");
        // The panel opens with the selected card in the middle slot, showing all eight
        // quarterfinal teams and no semifinal yet.
        Assert.True(At(Card(1), ui.middle));
        Assert.Equal(8, Card(1).myTourUIInfo.quaterFinalImg.Count(i => i.gameObject.activeSelf));
        Assert.False(Card(1).myTourUIInfo.semiFinalImg[0].gameObject.activeSelf);
        Assert.False(Card(2).myTourUIInfo.quaterFinalImg[0].gameObject.activeSelf);

        // Each slide is given 0.35 seconds before positions are checked.
        Run("press TournamentNextButton", "wait 0.35");
        Assert.True(At(Card(2), ui.middle));
        Assert.True(At(Card(1), ui.left));
        Assert.Equal("State Trophy", Card(2).tournamentName.text);
        Assert.Equal("500", Card(2).tournamentPriceTxt.text);

        // The 500 coins pay the 500 price. Afterwards the price reads 0, and tournament 2 is
        // unlocked and selected.
        Run("press BuyTournament2");
        var tour = GameManager._instance.GetTourByIndex(2);
        Assert.Equal("0", TextOf("CoinText"));
        Assert.Equal(0, tour.tournamentPrice);
        Assert.True(tour.isUnLocked);
        Assert.Equal(2, GameManager._instance.GetSelectedTournamentIndex());
        Assert.False(IsActive("LockPanel2"));

        // Reopened, the panel centres on tournament 2, whose quarterfinal has now been drawn.
        Run("press TournamentCloseButton", "press TournamentsButton");
        Assert.True(At(Card(2), ui.middle));
        Assert.Equal(8, Card(2).myTourUIInfo.quaterFinalImg.Count(i => i.gameObject.activeSelf));
        // Two steps back reach card 0, where Previous is disabled. Twelve steps forward reach card
        // 12, the last, where Next is disabled.
        Run("press TournamentPrevButton", "wait 0.35", "press TournamentPrevButton", "wait 0.35");
        Assert.True(At(Card(0), ui.middle));
        Assert.False(ui.prevBtn.interactable);
        for (int i = 0; i < 12; i++)
            Run("press TournamentNextButton", "wait 0.35");
        Assert.True(At(Card(12), ui.middle));
        Assert.False(ui.nextBtn.interactable);
    }

    [Fact]
    public void EraPanelOpensOnTheSavedEraAndSelectsAnUnlockedOne()
    {
        // The Colonial era is unlocked and saved as the selected era, index 1.
        PlayerPrefs.SetInt("IsEraUnlockedColonial", 1);
        Returning("SelectedEra", 1);
        Run("press ErasButton");
        var ui = Find<EraSelection>("EraSelectionPanel");
        Assert.True(At(Era(1), ui.middle));
        Assert.Equal("SELECTED", Era(1).selectbuttonText.text);
        Assert.Equal("SELECT", Era(0).selectbuttonText.text);
        // Era 2 offers no select button, so the harness logs that it found nothing to press.
        Assert.Contains("no button SelectEra2 to press", LinesOf("press SelectEra2"));

        // Sliding back to era 0 and selecting it moves both the SELECTED label and the marker from
        // era 1 to era 0.
        Run("press EraPrevButton", "wait 0.35", "press SelectEra0");
        Assert.True(At(Era(0), ui.middle));
        Assert.False(ui.prevBtn.interactable);
        Assert.Equal(0, GameManager._instance.GetSelectedEraIndex());
        Assert.Equal("SELECTED", Era(0).selectbuttonText.text);
        Assert.True(Era(0).selectedGO.activeSelf);
        Assert.Equal("SELECT", Era(1).selectbuttonText.text);
        Assert.False(Era(1).selectedGO.activeSelf);

        // Closing slides the panel away, so it stays active until the 0.35-second slide is over.
        Run("press EraCloseButton");
        Assert.True(IsActive("EraSelectionPanel"));
        Run("wait 0.35");
        Assert.False(IsActive("EraSelectionPanel"));
    }

    [Fact]
    public void GunStoreShowsInfoEarnsCoinsAndUnlocksARandomGun()
    {
        // At 120 coins the random unlock button is hidden. The advert's 30 coins then bring the
        // total to 150, which the unlock takes in full.
        Returning("MyCoins", 120);
        Run("press StoreButton");
        Assert.Equal(GameState.Store, GameManager.MyGameState);
        Assert.False(IsActive("UnlockRandomButton"));
        Run("press GunInfoButton0_1");
        Assert.Equal("Flintlock", TextOf("GunInfoName"));
        Assert.Equal("Classic Note", Find<Image>("NotPanelImage").sprite.name);
        Assert.Contains("[ad] rewarded video watched", LinesOf("press EarnCoinsButton"));
        Assert.Equal("150", TextOf("CoinText"));

        var store = Find<GunSelection>("GunStorePanel");
        Run("press GunNextButton", "wait 0.35");
        Assert.True(At(Find<Transform>("GunEraPage1"), store.middle));
        Run("press GunPrevButton", "wait 0.35");
        Assert.True(At(Find<Transform>("GunEraPage0"), store.middle));
        // While the roll runs, a blocker covers the store.
        Assert.Contains("[sound] randomizerSound", LinesOf("press UnlockRandomButton"));
        Assert.Equal("0", TextOf("CoinText"));
        Assert.True(IsActive("Blocker"));

        // After 4.6 seconds exactly one of guns 0_1 and 0_2 has been won, and it is selected in
        // place of gun 0_0.
        Run("wait 4.6");
        var won = new[] { Gun("0_1"), Gun("0_2") }.Single(g => g.myGunInfo.IsUnlocked());
        Assert.True(won.selectedGO.activeSelf);
        Assert.False(Gun("0_0").selectedGO.activeSelf);
        Assert.False(IsActive("Blocker"));
        Assert.True(IsActive("RateUsPanel"));
        Assert.False(IsActive("UnlockRandomButton"));

        Run("press GunStoreCloseButton", "wait 0.35");
        Assert.False(IsActive("GunStorePanel"));
        string gun = won.myGunInfo.gunName, card = won.name;
        // The won gun is the one used in play: its reload sound is logged within two seconds of
        // the match starting.
        Assert.Contains("[sound] " + gun + " Reload", LinesOf("press PlayButton", "press TargetOkButton", "wait 2"));

        // After a restart the store still marks the won gun as selected.
        Program.Start(null);
        Run("press StoreButton");
        Assert.True(Find<GunSelectionGunInfo>(card).selectedGO.activeSelf);
        Assert.False(Gun("0_0").selectedGO.activeSelf);
    }

    [Fact]
    public void SettingsAndMenuButtons()
    {
        // Picking a team closes the team panel first; music and sound are then switched off.
        Run("press TeamCard3", "press MusicOnButton", "press SoundOnButton");
        Assert.True(Find<AudioSource>("bgMusic").mute);
        Assert.Equal(0, PlayerPrefs.GetInt("Sound", 1));
        // With sound off, the coin reward logs no coin sound but still adds 100.
        Assert.DoesNotContain("[sound] coinCollectionSound", LinesOf("press Add100CoinsButton"));
        Assert.Equal("100", TextOf("CoinText"));
        Assert.Contains("[url] https://play.google.com/store/apps/details?id=com.example.cricketgame", LinesOf("press RateUsButton"));
        Assert.Equal(1, PlayerPrefs.GetInt("HasRatedUs"));
        Assert.Contains("[url] https://play.google.com/store/apps/dev?id=0000000000000000000", LinesOf("press MoreGamesButton"));
        Assert.Contains("[ad] interstitial", LinesOf("press InterstitialButton"));
        Assert.Contains("[app] quit", LinesOf("press QuitButton"));

        // With no rewarded advert, the out goes straight to game over, which Restart then leaves.
        AdManager.Instance.RewardedAvailable = false;
        Run("press PlayButton", "press TargetOkButton");
        HitBox(0);
        var before = GameManager._instance;
        var restart = LinesOf("press RestartButton");
        // Restart builds a new GameManager and returns to the menu with music and sound still off
        // and no background music logged.
        Assert.NotSame(before, GameManager._instance);
        Assert.False(IsActive("GameOverPanel"));
        Assert.True(IsActive("MenuPanel"));
        Assert.True(IsActive("MusicOffButton"));
        Assert.True(IsActive("SoundOffButton"));
        Assert.DoesNotContain("[sound] bgMusic", restart);
        Run("press MusicOffButton");
        Assert.False(Find<AudioSource>("bgMusic").mute);

        // Reset quits after erasing the saved coins, team choice and tournaments, which then read
        // as 0 and the empty string. Coins still save afterwards.
        Assert.Contains("[app] quit", LinesOf("press ResetGameButton"));
        Assert.Equal(0, PlayerPrefs.GetInt("MyCoins"));
        Assert.Equal(0, PlayerPrefs.GetInt("FistTimeTeamSelected"));
        Assert.Equal("", PlayerPrefs.GetString("TournamentInfo"));
        Run("press Add100CoinsButton");
        Assert.Equal(100, PlayerPrefs.GetInt("MyCoins"));
    }

    [Fact]
    public void CoinsAreSpentOnlyWhenEnough()
    {
        // With no coins, buying bat 1 and then tournament 2 is refused. The panels stay open,
        // nothing is unlocked or selected, and the price and coins are unchanged.
        Run("press TeamCard3", "press BatsButton", "press BatCard1", "press BuySelectButton");
        Assert.True(IsActive("BatInfoPanel"));
        Assert.Equal("BUY", TextOf("BuySelectText"));
        Assert.False(GameManager._instance.GetBatByIndex(1).IsUnlocked());
        Assert.Equal(0, GameManager._instance.GetSelectedBatIndex());

        Run("press BatCloseButton", "press TournamentsButton", "press TournamentNextButton", "wait 0.35",
            "press TournamentNextButton", "wait 0.35", "press BuyTournament2");
        Assert.True(IsActive("LockPanel2"));
        Assert.Equal(500, GameManager._instance.GetTourByIndex(2).tournamentPrice);
        Assert.Equal(0, GameManager._instance.GetCoinsCount());
        Assert.Equal("0", TextOf("CoinText"));
    }

    [Fact]
    public void EraUnlockPaysOnceAndThereIsNoEraAfterTheLast()
    {
        // With Flintlock (card 0_1) already owned, the random unlock can only give gun 0_2.
        // Completing era 0 unlocks era 1 and pays 250, so 150 − 150 + 250 = 250.
        PlayerPrefs.SetInt("IsGunUnlockedFlintlock", 1);
        Returning("MyCoins", 150);
        Run("press StoreButton", "press UnlockRandomButton", "wait 0.1");
        Assert.True(Gun("0_2").myGunInfo.IsUnlocked());
        Assert.True(GameManager._instance.IsEraUnlocked(1));
        Assert.Equal(250, GameManager._instance.GetCoinsCount());

        // All later eras and their guns are marked owned before the restart.
        PlayerPrefs.SetInt("IsEraUnlockedModern", 1);
        PlayerPrefs.SetInt("IsEraUnlockedFuture", 1);
        foreach (var gun in new[] { "Laser", "Plasma", "Railgun" })
            PlayerPrefs.SetInt("IsGunUnlocked" + gun, 1);
        Program.Start(null);
        Run("press StoreButton");
        // Three slides reach page 3, the last, and the coin total is unchanged, so the era reward
        // is not paid again.
        for (int i = 0; i < 3; i++)
            Run("press GunNextButton", "wait 0.35");
        Assert.True(At(Find<Transform>("GunEraPage3"), Find<GunSelection>("GunStorePanel").middle));
        Assert.Equal(250, GameManager._instance.GetCoinsCount());
    }

    [Fact]
    public void TournamentBoughtBeforeThePreviousIsOverStaysLocked()
    {
        // Tournament 0 is not over, so buying tournament 2 spends the 500 coins and hides the lock
        // panel but does not select it. After a restart it is still locked, at price 0.
        Returning("MyCoins", 500);
        Run("press TournamentsButton", "press TournamentNextButton", "wait 0.35", "press TournamentNextButton", "wait 0.35", "press BuyTournament2");
        Assert.Equal(0, GameManager._instance.GetCoinsCount());
        Assert.False(IsActive("LockPanel2"));
        Assert.Equal(0, GameManager._instance.GetSelectedTournamentIndex());

        Program.Start(null);
        var tour = GameManager._instance.GetTourByIndex(2);
        Assert.Equal(0, tour.tournamentPrice);
        Assert.False(tour.isUnLocked);
    }

    static void Returning(string key, int value)
    {
        // Marks the team choice as made, stores the given value, and restarts so the game loads
        // both.
        PlayerPrefs.SetInt("FistTimeTeamSelected", 1);
        PlayerPrefs.SetInt(key, value);
        Program.Start(null);
    }

    static int[] Draw() => Teams(GameManager._instance.GetTourByIndex(0).quaterfinal);

    /// <summary>
    /// The lowest index from 0 to 9 that the current draw leaves out. First throws if all ten are
    /// drawn.
    /// </summary>
    static int Outsider() => Enumerable.Range(0, 10).First(t => !Draw().Contains(t));

    /// <summary>
    /// A card counts as in place within 0.01 units, so a slide still under way fails the check.
    /// </summary>
    static bool At(Component card, Transform place) => Vector3.Distance(card.transform.position, place.position) < 0.01f;

    static SingleTournamentInfoUI Card(int i) => Find<SingleTournamentInfoUI>("TournamentCard" + i);

    static EraSelectionEraInfo Era(int i) => Find<EraSelectionEraInfo>("EraCard" + i);

    static GunSelectionGunInfo Gun(string id) => Find<GunSelectionGunInfo>("GunCard" + id);
}
