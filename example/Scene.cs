/*
 * Builds the whole of scene 0 in code: game data, the staircase, enemy and player prefabs, a
 * following camera, sounds, and a canvas of panels and buttons wired to their scripts. Build must
 * run its steps in the order shown, because GameManager's lists and eras are filled first and
 * later steps read them back, for example era 0's stair sprite, costume 0 and bat 0. Every object
 * is made through Obj or Ui, which parent it, set its local position and set its active flag.
 * Prefab roots are handed to Engine.Prefab and kept as references on the scripts that spawn them.
 * Buttons get their listeners at build time through Btn or Click.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Scene 0 of the game, laid out as its scene file would be. Units: 100 px per unit, so a stair is
/// 0.4 x 0.35 and steps tile at (±0.4 i, 0.35 i); a staircase starts at y = -2.
/// </summary>
public static class Scene0
{
    /// <summary>
    /// Sets where the player's BulletDirection marker starts: at (cos 60°, sin 60°) ≈ (0.5, 0.866)
    /// from the gun, one unit away.
    /// </summary>
    const float AIM_START_DEGREES = 60f;
    // Gun pivot on the player (feet at the origin, 0.5 x 1 body): high enough that the sweep clears
    // the next staircase's steps for most run lengths, low enough that low balls still hit them.
    const float GUN_X = 0.05f, GUN_Y = 0.9f;
    // The tower stands TOWER_X beyond its stair, away from the player, so its boxes lie within the sweep
    // whatever the lengths of the two staircases.
    const float TOWER_X = 0.8f, SIX_Y = 0.35f, FOUR_Y = 0.9f, OUT_Y = 1.45f;
    /// <summary>
    /// These equal the stair sprite's 40 x 35 px at 100 px per unit, and they set the scale of each
    /// stair collider holder.
    /// </summary>
    const float STAIR_W = 0.4f, STAIR_H = 0.35f;
    /// <summary>
    /// The player's feet sit on the top of the first stair: y = -2 + 0.35 / 2 = -1.825.
    /// </summary>
    const float PLAYER_X = 0.6f, FIRST_STAIR_Y = -2f;
    /// <summary>
    /// Offset of the carousel's side slots. Every card or page after the first starts this far to
    /// the right, in the same place as the Right slot.
    /// </summary>
    const float PAGE_X = 1000f;

    /// <summary>
    /// Each team's position here becomes its index, and the same position is used for its costume.
    /// The strings become sprite names, and the names on the team cards.
    /// </summary>
    static readonly string[] Teams = { "India", "Australia", "England", "Pakistan", "South Africa",
        "New Zealand", "Sri Lanka", "West Indies", "Bangladesh", "Afghanistan" };
    /// <summary>
    /// Eras, EraColours and the rows of Guns are read with the same index, so all three must keep
    /// four entries in matching order.
    /// </summary>
    static readonly string[] Eras = { "Classic", "Colonial", "Modern", "Future" };
    static readonly string[] EraColours = { "#FFD27F", "#E8B98A", "#9FD3FF", "#C7A6FF" };
    /// <summary>
    /// One row per era and three guns per row. BuildUI turns these into a 4 x 3 sprite table that
    /// the store and the reward panel share.
    /// </summary>
    static readonly string[,] Guns = { { "Musket", "Flintlock", "Blunderbuss" }, { "Revolver", "Winchester", "Shotgun" },
        { "Tommy Gun", "Carbine", "Luger" }, { "Laser", "Plasma", "Railgun" } };
    /// <summary>
    /// Thirteen tournaments. The first two are free, and each later one costs 250 more than the one
    /// before, from 500 up to 3000.
    /// </summary>
    static readonly string[] Tournaments = { "Village Cup", "District League", "State Trophy", "National Championship",
        "Asia Cup", "Tri Series", "Champions Trophy", "Super League", "World T20", "World Cup",
        "Double Sided Tower", "Staircase Madness", "Legends Cup" };

    /// <summary>
    /// Sets up everything in scene 0, in an order that matters. The data must exist before the
    /// prefabs and the player, which read era 0, bat 0 and costume 0 from it. The UI comes last
    /// because its buttons call into GameManager and UIManager.
    /// </summary>
    public static void Build()
    {
        var gm = Obj("GameManager", null).AddComponent<GameManager>();
        // Must come before the prefab builders, which call gm.GetEraInfo(0) and index gm.totalBats
        // and gm.totalTeamsCostumes.
        BuildGameData(gm);

        var gc = Obj("GameController", null).AddComponent<GameController>();
        var sm = Obj("StairManager", null).AddComponent<StairManager>();
        sm.staircaseParent = Obj("Staircases", sm.transform).transform;
        // The prefab is kept on the manager, and Staircases is the parent that spawned staircases
        // can be placed under.
        sm.staircasePrefab = BuildStaircasePrefab(gm);
        gc.stairManager = sm;
        gc.enemyPrefab = BuildEnemyPrefab(gm);
        gc.player = BuildPlayer(gm);

        var rig = Obj("CameraRig", null);
        // The rig starts one unit above the player's feet, and at z = -10 so the camera is in
        // front of the sprites at z = 0.
        rig.transform.position = new Vector3(0, gc.player.transform.position.y + 1, -10);
        var follow = rig.AddComponent<FollowTarget>();
        follow.target = gc.player.transform;
        var cam = Obj("Main Camera", rig.transform);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        // The shaker sits on the camera child, not on the rig, and FollowTarget is given a
        // reference to it.
        follow.myCameraShaker = cam.AddComponent<EZCameraShake.CameraShaker>();
        gm.myCam = follow;

        var sound = Obj("SoundController", null).AddComponent<SoundController>();
        // Gives each public AudioSource field of SoundController its own child object named after
        // the field. The child's clip has that same name, so adding a field of that type adds a
        // sound without any other change here.
        foreach (var field in typeof(SoundController).GetFields())
        {
            if (field.FieldType != typeof(AudioSource))
                continue;
            var source = Obj(field.Name, sound.transform).AddComponent<AudioSource>();
            source.clip = Clip(field.Name);
            // Sets the field on this SoundController instance through reflection.
            field.SetValue(sound, source);
        }

        BuildUI(gm);
    }

    /// <summary>
    /// Fills GameManager's team, costume, bat, ball, era and tournament lists, and its effect
    /// prefabs, with placeholder sprites and clips named after what they stand for.
    /// </summary>
    static void BuildGameData(GameManager gm)
    {
        for (int i = 0; i < Teams.Length; i++)
        {
            var team = new TeamInfo { index = i };
            // teamSprite is not public, so SetPrivate sets it through reflection.
            SetPrivate(team, "teamSprite", Art(Teams[i], 64, 64));
            gm.totalTeams.Add(team);
            // At 100 px per unit the 50 x 100 costume is 0.5 x 1, the same size as the player's
            // collider.
            gm.totalTeamsCostumes.Add(new TeamCostumeInfo { index = i, teamCostumeSprite = Art(Teams[i] + " Costume", 50, 100) });
        }

        string[] bats = { "Bat_Willow", "Bat_Kashmir", "Bat_Gold" };
        // Stats rise with the index. Bat 0 is 5/4/6 at price 0, bat 1 is 7/7/8 at 250, and bat 2
        // is 9/10/10 at 500.
        for (int i = 0; i < bats.Length; i++)
            gm.totalBats.Add(new BatInfo { myBatSprite = Art(bats[i], 12, 60), stroke = 5 + 2 * i, range = 4 + 3 * i, power = 6 + 2 * i, batPrice = 250 * i });

        gm.allBalls.Add(Art("Ball_Red", 30, 30));
        gm.allBalls.Add(Art("Ball_White", 30, 30));

        // allEras is a private field, so it is read through reflection. Its totalEras array must
        // already hold at least four slots, because it is written by index below.
        var eraManager = (EraManager)typeof(GameManager).GetField("allEras", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(gm);
        for (int i = 0; i < Eras.Length; i++)
        {
            // The prop is made as a scene object and then marked as a prefab on the line that adds
            // it to the era.
            var prop = Obj(Eras[i] + " Prop", null);
            Sr(prop, Art(Eras[i] + " Prop", 20, 30));
            var era = new EraInfo
            {
                EraName = Eras[i],
                eraColorCode = EraColours[i],
                singleStairSprite = Art(Eras[i] + " Stair", 40, 35),
                stairBGSprite = Art(Eras[i] + " Stair BG", 40, 35),
                haveMultipleStairs = i >= 2,
                multipleSingleStairs = new[] { Art(Eras[i] + " Stair A", 40, 35), Art(Eras[i] + " Stair B", 40, 35) },
                defaultBulletSprite = Art(Eras[i] + " Bullet", 20, 20),
                playerSprite = Art(Eras[i] + " Player", 50, 100),
                eraBGMusic = Clip(Eras[i] + " Music"),
            };
            era.eraPropsGOs.Add(Prefab(prop));
            eraManager.totalEras[i] = era;
        }

        for (int i = 0; i < Tournaments.Length; i++)
        {
            // i = 0 and 1 cost 0. For example, i = 2 costs 500 and i = 5 costs 500 + 250 × 3 =
            // 1250.
            var tour = new SingleTournament { tournamentName = Tournaments[i], tournamentPrice = i < 2 ? 0 : 500 + 250 * (i - 2) };
            // Only the semi-final and final pools get a level here; the quarter-final pool keeps
            // its default.
            tour.semiFinal.matchLevel = TournamentPoolLevel.Semi;
            tour.final.matchLevel = TournamentPoolLevel.Final;
            // Fills every slot of each pool's existing match array, so the arrays must already be
            // sized by the tournament type.
            foreach (var pool in new[] { tour.quaterfinal, tour.semiFinal, tour.final })
                for (int m = 0; m < pool.totalMatchesInPool.Length; m++)
                    pool.totalMatchesInPool[m] = new TournamentMatch();
            gm.myTournamentManager.allTournaments.Add(tour);
        }

        // Of these effect prefabs, only Coin, Dust and Mallet get a Rigidbody2D. Mallet also gets
        // a collider.
        var coin = SpritePrefab("Coin", 20, 20, true);
        coin.AddComponent<CoinController>();
        gm.coinPrefab = coin;
        gm.smokePrefab = SpritePrefab("Smoke", 40, 40, false);
        gm.shotCirclePrefab = SpritePrefab("ShotCircle", 30, 30, false);
        gm.hitCirclePrefab = SpritePrefab("HitCircle", 30, 30, false);
        gm.dustParticlesPrefab = SpritePrefab("Dust", 20, 20, true);
        gm.malletsPrefab = SpritePrefab("Mallet", 10, 30, true);
        gm.malletsPrefab.AddComponent<BoxCollider2D>();
    }

    /// <summary>
    /// Builds a Stair prefab from era 0's sprites and wraps it in a Staircase prefab that refers to
    /// it as singleStairPrefab.
    /// </summary>
    static GameObject BuildStaircasePrefab(GameManager gm)
    {
        // Uses era 0's sprites for this template. Other eras can only come from what the stair
        // scripts do at run time.
        var era = gm.GetEraInfo(0);
        var stair = Obj("Stair", null);
        var single = stair.AddComponent<SingleStair>();
        single.mySpriteRenderer = Sr(stair, era.singleStairSprite);
        // The stair sprite's pivot is at its centre, so STAIR_H / 2 = 0.175 above it is the top
        // surface. The stepping and attacking points both start there.
        single.steppingPos = Obj("SteppingPos", stair.transform, 0, STAIR_H / 2).transform;
        single.attackingPos = Obj("AttackingPos", stair.transform, 0, STAIR_H / 2).transform;
        single.propPos = Obj("PropPos", stair.transform, 0, STAIR_H / 2 + 0.15f).transform;
        // The background starts inactive, and its collider starts disabled.
        var bg = Obj("BG", stair.transform, 0, 0, false);
        single.myBG = Sr(bg, era.stairBGSprite);
        bg.AddComponent<BoxCollider2D>().enabled = false;
        single.myGate = Obj("Gate", stair.transform, 0, STAIR_H / 2 + 0.3f, false);
        Sr(single.myGate, Art("Gate", 10, 60));
        // Two holders per stair, because SingleStair's myColliders array is written at indices 0
        // and 1. Each holder is tagged "Stair" and scaled to 0.4 x 0.35, so its box takes the
        // stair's size. Each box is a trigger and starts disabled.
        for (int i = 0; i < 2; i++)
        {
            var holder = Obj("StairCollider" + i, stair.transform);
            holder.tag = "Stair";
            holder.transform.localScale = new Vector3(STAIR_W, STAIR_H, 1);
            var box = holder.AddComponent<BoxCollider2D>();
            box.isTrigger = true;
            box.enabled = false;
            single.myColliders[i] = box;
        }

        // The staircase prefab holds only a reference to the stair prefab, with no stairs of its
        // own.
        var staircase = Obj("Staircase", null);
        staircase.AddComponent<SingleStaircase>().singleStairPrefab = Prefab(stair);
        return Prefab(staircase);
    }

    /// <summary>
    /// Builds the enemy prefab: a tower with three scoring boxes, a wicket, a gun that starts with
    /// physics off, and its own bullet prefab.
    /// </summary>
    static GameObject BuildEnemyPrefab(GameManager gm)
    {
        var enemy = Obj("Enemy", null);
        var ec = enemy.AddComponent<EnemyController>();
        ec.myHealth = 1;
        // The tower sprite is 60 x 170 px, which is 0.6 x 1.7 units centred at y 0.9. It spans y
        // 0.05 to 1.75.
        ec.mySprite = Obj("Tower", enemy.transform, TOWER_X, 0.9f);
        ec.mySpriteRenderer = Sr(ec.mySprite, Art("Tower", 60, 170));
        // The boxes are 0.5 units tall. At y 0.35, 0.9 and 1.45 they cover 0.1 to 0.6, 0.65 to
        // 1.15 and 1.2 to 1.7, which leaves gaps of 0.05 between them, all within the tower.
        ec.sixGO = ScoreBoxGO(enemy.transform, "Six", 6, SIX_Y, out ec.sixSR);
        ec.fourGO = ScoreBoxGO(enemy.transform, "Four", 4, FOUR_Y, out ec.fourSR);
        ec.outGO = ScoreBoxGO(enemy.transform, "Out", 0, OUT_Y, out ec.outSR);
        // The wicket sits 0.4 above the Out box, at y 1.85, just above the tower's top.
        ec.wicketSR = Sr(Obj("Wicket", enemy.transform, TOWER_X, OUT_Y + 0.4f), Art("Wicket", 30, 30));

        var gunGO = Obj("EnemyGun", enemy.transform, TOWER_X - 0.4f, 1f);
        var gun = gunGO.AddComponent<EnemyGun>();
        ec.myGun = gun;
        gun.myGunInfo = Gun(Art("Enemy Gun", 40, 15));
        gun.mySpriteRenderer = Sr(gunGO, gun.myGunInfo.gunSprite);
        gun.myGunCollider = gunGO.AddComponent<BoxCollider2D>();
        // The gun's collider is disabled and its body is not simulated, so it has no physical
        // presence until a script switches them on.
        gun.myGunCollider.enabled = false;
        gun.myGunRigidBody = gunGO.AddComponent<Rigidbody2D>();
        gun.myGunRigidBody.simulated = false;
        gun.gunMaterial = new PhysicsMaterial2D();
        // The LookAt and PrevLookAtPos markers both start at the gun's own position, TOWER_X - 0.4
        // = 0.4 and y 1.
        gun.lookAtTransform = Obj("LookAt", enemy.transform, TOWER_X - 0.4f, 1f).transform;
        gun.prevLookAtPos = Obj("PrevLookAtPos", enemy.transform, TOWER_X - 0.4f, 1f).transform;
        gun.gunGO = gunGO;
        gun.bulletInitialPos = Obj("BulletInitialPos", gunGO.transform).transform;
        // BulletInitialPos is at the gun's origin, and BulletDirection is one unit along the gun's
        // local -x from it.
        gun.bulletDirection = Obj("BulletDirection", gunGO.transform, -1, 0).transform;

        var bullet = Obj("EnemyBullet", null);
        // With gravity scale 0 the bullet does not fall. Its path comes only from whatever
        // velocity scripts give it.
        bullet.AddComponent<Rigidbody2D>().gravityScale = 0;
        bullet.AddComponent<EnemyBulletController>();
        Sr(Obj("BulletSprite", bullet.transform), gm.GetEraInfo(0).defaultBulletSprite);
        gun.bulletPrefab = Prefab(bullet);
        return Prefab(enemy);
    }

    /// <summary>
    /// Makes one scoring box at the tower's x, tagged "Scores", with a trigger collider and a
    /// ScoreBox worth the given score. Its renderer is returned through sr.
    /// </summary>
    static GameObject ScoreBoxGO(Transform parent, string name, int score, float y, out SpriteRenderer sr)
    {
        var box = Obj(name, parent, TOWER_X, y);
        box.tag = "Scores";
        sr = Sr(box, Art(name, 20, 50));
        box.AddComponent<BoxCollider2D>().isTrigger = true;
        box.AddComponent<ScoreBox>().myScore = score;
        return box;
    }

    /// <summary>
    /// Builds the player and its gun and returns the controller. The player's root is at its feet,
    /// and its body, collider and bat are children raised 0.5 so that they stand on the stair.
    /// </summary>
    static PlayerController BuildPlayer(GameManager gm)
    {
        var player = Obj("Player", null, PLAYER_X, FIRST_STAIR_Y + STAIR_H / 2);
        var body = player.AddComponent<Rigidbody2D>();
        // Kinematic bodies are not moved by gravity, so the gravity scale of 1 only acts if a
        // script changes the body to dynamic.
        body.bodyType = RigidbodyType2D.Kinematic;
        body.gravityScale = 1;
        var pc = player.AddComponent<PlayerController>();
        // Uses costume 0 and, below, bat 0, so BuildGameData must have filled both lists.
        pc.mySpriteRenderer = Sr(Obj("Body", player.transform, 0, 0.5f), gm.totalTeamsCostumes[0].teamCostumeSprite);
        pc.myCollider = Obj("PlayerCollider", player.transform, 0, 0.5f);
        pc.myCollider.tag = "Player";
        pc.myCollider.transform.localScale = new Vector3(0.5f, 1, 1);
        pc.myCollider.AddComponent<BoxCollider2D>().isTrigger = true;
        pc.myBatParent = Obj("BatParent", player.transform, 0.15f, 0.5f);
        pc.myBat = Sr(Obj("Bat", pc.myBatParent.transform, 0, 0.3f), gm.totalBats[0].myBatSprite);

        // The pivot is at (0.05, 0.9) from the feet, near the top of the 1-unit body. The gun, its
        // aiming line and its aiming area hang from it.
        var pivot = Obj("GunPivot", player.transform, GUN_X, GUN_Y);
        var pg = pivot.AddComponent<PlayerGun>();
        pc.myGun = pg;
        pg.myGunInfo = Gun(Art("Player Gun", 30, 10));
        // The gun script is given the same bat objects as the controller, so the two scripts share
        // them.
        pg.myBatGO = pc.myBatParent;
        pg.myBatImg = pc.myBat;
        // The aiming line and aiming area start inactive. The line's image child stays active
        // under its inactive parent.
        pg.aimingLine = Img("AimingLine", pivot.transform, null, false);
        pg.aimingLineImage = Img("AimingLineImage", pg.aimingLine.transform);
        pg.aimingArea = Img("AimingArea", pivot.transform, null, false);
        pg.gunGO = Obj("Gun", pivot.transform);
        pg.gunRB = pg.gunGO.AddComponent<Rigidbody2D>();
        pg.gunRB.bodyType = RigidbodyType2D.Kinematic;
        pg.gunSpriteGo = Obj("GunSprite", pg.gunGO.transform);
        pg.gunImage = Sr(pg.gunSpriteGo, pg.myGunInfo.gunSprite);
        Obj("FirePoint", pg.gunSpriteGo.transform);
        pg.bulletInitialPos = Obj("BulletInitialPos", pg.gunGO.transform).transform;
        float aim = AIM_START_DEGREES * Mathf.Deg2Rad;
        // The point lies at distance 1 in the direction AIM_START_DEGREES from the gun's origin,
        // for example (0.5, 0.866) at 60°.
        pg.bulletDirection = Obj("BulletDirection", pg.gunGO.transform, Mathf.Cos(aim), Mathf.Sin(aim)).transform;

        var ball = Obj("Ball", null);
        ball.AddComponent<Rigidbody2D>().gravityScale = 0;
        ball.AddComponent<BulletController>();
        Sr(Obj("BallSprite", ball.transform), Art("Ball", 30, 30));
        pg.bulletPrefab = Prefab(ball);
        return pc;
    }

    /// <summary>
    /// Builds the canvas: in-game readouts, the pop-up panels and the main menu. Each panel starts
    /// hidden except the menu, and its buttons are wired to UIManager or to the panel's own script.
    /// </summary>
    static void BuildUI(GameManager gm)
    {
        var canvas = Ui("Canvas", null).transform;
        var ui = Ui("UIManager", canvas).AddComponent<UIManager>();
        ui.coinText = Txt("CoinText", canvas, "0");

        var scoreUI = Ui("ScoreUI", canvas, true, 0, 400).AddComponent<ScoreUI>();
        // InitialPos is 200 below the ScoreUI origin, which is itself at y 400. FinalPos is at the
        // origin.
        scoreUI.initialPos = Ui("InitialPos", scoreUI.transform, true, 0, -200).transform;
        scoreUI.finalPos = Ui("FinalPos", scoreUI.transform).transform;
        ui.scoreBGGO = Img("ScoreBG", scoreUI.transform, null, false).gameObject;
        scoreUI.scoreText = Txt("ScoreText", scoreUI.transform, "0", false);
        ui.scoreText = scoreUI.scoreText.gameObject;
        // Uses a separate ScorePopup object, registered as a prefab, as the template for score
        // pop-ups.
        scoreUI.scorePrefab = Prefab(Txt("ScorePopup", null).gameObject);

        var targetAndBalls = Ui("TargetAndBallsUI", canvas).AddComponent<TargetAndBallsUI>();
        targetAndBalls.targetParent = Ui("Target", targetAndBalls.transform, false);
        targetAndBalls.targetTxt = Txt("TargetText", targetAndBalls.targetParent.transform);
        targetAndBalls.ballsParent = Ui("Balls", targetAndBalls.transform, false);
        targetAndBalls.ballsTxt = Txt("BallsText", targetAndBalls.ballsParent.transform);

        var headshot = Ui("HeadshotCounter", canvas);
        headshot.AddComponent<Animator>();
        var counter = headshot.AddComponent<HeadshotCounter>();
        counter.container = Ui("HeadshotContainer", headshot.transform, false);
        counter.headshotTxt = Txt("HeadshotText", counter.container.transform);

        var boss = Ui("BossHealth", canvas);
        boss.AddComponent<Animator>();
        boss.AddComponent<BossHealth>().bossHealthImg = Img("BossHealthBar", boss.transform);

        gm.powerUpText = Ui("PowerUpText", canvas).AddComponent<PowerUpText>();
        gm.powerUpText.textPrefab = Prefab(Txt("PowerUp", null).gameObject);
        var flash = Img("HeadShotFlashPanel", canvas, null, false);
        flash.color = new Color(1, 1, 1, 0.6f);
        gm.headShotFlashPanel = flash.gameObject;
        ui.flashSixerGO = Txt("FlashSixer", canvas, "SIX!", false).gameObject;

        var targetPanel = Ui("TargetPanel", canvas, false);
        ui.targetPanelGO = targetPanel;
        ui.targetAndBallsTxt = Txt("TargetAndBallsText", targetPanel.transform);
        // The OK button first reports that the stats were shown, then hides its own panel.
        Btn("TargetOkButton", targetPanel.transform, () => { ui.StatsShowedToPlayer(); targetPanel.SetActive(false); });

        ui.gameOverPanel = Ui("GameOverPanel", canvas, false);
        ui.bestScoreTxt = Txt("BestScoreText", ui.gameOverPanel.transform);
        // Restart and Continue both call RestartGame.
        Btn("RestartButton", ui.gameOverPanel.transform, ui.RestartGame);

        ui.wonPanelGO = Ui("WonPanel", canvas, false);
        ui.wonPanelTxt = Txt("WonText", ui.wonPanelGO.transform);
        ui.godRaysGO = Ui("GodRays", ui.wonPanelGO.transform, false);
        ui.partyPoperGO = Ui("PartyPoper", ui.wonPanelGO.transform, false);
        Btn("ContinueButton", ui.wonPanelGO.transform, ui.RestartGame);

        ui.revivePanel = Ui("RevivePanel", canvas, false);
        ui.myReviveUI = ui.revivePanel.AddComponent<ReviveUI>();
        ui.myReviveUI.filBar = Img("ReviveFillBar", ui.revivePanel.transform);
        ui.myReviveUI.countDownTxt = Txt("CountDownText", ui.revivePanel.transform, "5");
        ui.myReviveUI.isBallGO = Txt("ExtraBallsText", ui.revivePanel.transform, "+3 BALLS").gameObject;
        Btn("ReviveButton", ui.revivePanel.transform, ui.myReviveUI.ReviveTheplayer);
        Btn("NoThanksButton", ui.revivePanel.transform, ui.myReviveUI.DoNotReviveThePlayer);

        var rateUs = Ui("RateUsPanel", canvas, false);
        ui.rateUsPanel = rateUs;
        Btn("RateNowButton", rateUs.transform, () => { ui.RateUs(); rateUs.SetActive(false); });
        // Show returns a closure, so "later" just hides the panel, while "rate now" calls RateUs
        // first.
        Btn("RateLaterButton", rateUs.transform, Show(rateUs, false));

        var teamPanel = BuildTeamPanel(canvas, ui);
        var batPanel = BuildBatPanel(canvas);
        var tourPanel = BuildTournamentPanel(gm, canvas);
        ui.tournamentPanelGO = tourPanel;
        var eraPanel = BuildEraPanel(gm, canvas);
        gm.eraSelectionPanel = eraPanel;
        // Builds the 4 x 3 gun sprite table once. The store and the reward panel receive the same
        // Sprite objects.
        var gunSprites = new Sprite[Eras.Length, 3];
        for (int e = 0; e < Eras.Length; e++)
            for (int g = 0; g < 3; g++)
                gunSprites[e, g] = Art(Guns[e, g], 40, 15);
        var storePanel = BuildGunStore(canvas, gunSprites);
        ui.bossKillRewardPanel = BuildRewardPanel(canvas, gunSprites);

        var menu = Ui("MenuPanel", canvas).transform;
        // Play starts the game and hides the whole menu.
        Btn("PlayButton", menu, () => { ui.StartGame(); menu.gameObject.SetActive(false); });
        Btn("TeamsButton", menu, Show(teamPanel, true));
        Btn("BatsButton", menu, Show(batPanel, true));
        Btn("TournamentsButton", menu, Show(tourPanel, true));
        Btn("ErasButton", menu, Show(eraPanel, true));
        Btn("StoreButton", menu, () => { ui.GoToGunStore(); storePanel.SetActive(true); });
        // The lambdas read ui.musicOnGo and the other fields when clicked, which is after the
        // lines below have set them. Each click toggles the setting and exchanges the active flags
        // of its On and Off buttons.
        UnityAction music = () => { ui.ToggleMusic(); Swap(ui.musicOnGo, ui.musicOffGo); };
        UnityAction sound = () => { ui.ToggleSound(); Swap(ui.soundOnGo, ui.SoundOffGo); };
        ui.musicOnGo = Btn("MusicOnButton", menu, music).gameObject;
        ui.musicOffGo = Btn("MusicOffButton", menu, music).gameObject;
        ui.soundOnGo = Btn("SoundOnButton", menu, sound).gameObject;
        ui.SoundOffGo = Btn("SoundOffButton", menu, sound).gameObject;
        Btn("RateUsButton", menu, ui.RateUs);
        Btn("MoreGamesButton", menu, ui.MoreGames);
        Btn("QuitButton", menu, ui.QuitGame);
        Btn("InterstitialButton", menu, ui.ShowInterstitialAd);
        Btn("Add100CoinsButton", menu, ui.Test_Add100Coins);
        Btn("ResetGameButton", menu, ui.Test_ResetGame);
    }

    /// <summary>
    /// Builds the team panel and a confirmation sub-panel. It also stores the panel and its close
    /// button on UIManager.
    /// </summary>
    static GameObject BuildTeamPanel(Transform canvas, UIManager ui)
    {
        var panel = Ui("TeamSelectionPanel", canvas, false);
        var teamUI = panel.AddComponent<CricketTeamSelectionUI>();
        ui.teamSelectionPanelGO = panel;
        for (int i = 0; i < Teams.Length; i++)
        {
            // Lays out a 5 x 2 grid 150 apart. For i = 7 the card is at x = (7 % 5 - 2) × 150 = 0
            // and y = -100.
            var card = Ui("TeamCard" + i, panel.transform, true, (i % 5 - 2) * 150, i < 5 ? 100 : -100);
            var info = card.AddComponent<CricketTeamSelectionTeamInfo>();
            info.myTeamIndex = i;
            info.selectedImage = Ui("Selected", card.transform, false);
            Txt("TeamName", card.transform, Teams[i]);
            // The card itself becomes the button, so a press on the card calls OnClick.
            Click(card, info.OnClick);
        }
        ui.teamSelectionPanelCloseGO = Btn("TeamCloseButton", panel.transform, Show(panel, false)).gameObject;

        var warning = Ui("WarningPanel", panel.transform, false);
        teamUI.warningPanel = warning;
        Txt("WarningText", warning.transform, "Changing your team resets the tournaments. Continue?");
        // Yes selects the team that was picked and closes only the warning. The team panel stays
        // open.
        Btn("WarningYesButton", warning.transform, () => { teamUI.SelectTheSelectedTeam(); warning.SetActive(false); });
        Btn("WarningNoButton", warning.transform, Show(warning, false));
        return panel;
    }

    /// <summary>
    /// Builds three bat cards and a details sub-panel. Both scripts live on the same panel object.
    /// </summary>
    static GameObject BuildBatPanel(Transform canvas)
    {
        var panel = Ui("BatSelectionPanel", canvas, false);
        var batUI = panel.AddComponent<BatSelectionUIPanel>();
        var infoUI = panel.AddComponent<BatInfoPanelUI>();
        for (int i = 0; i < 3; i++)
        {
            // The cards sit at x -200, 0 and 200. Each card's Locked image starts shown and its
            // Selected image hidden.
            var card = Ui("BatCard" + i, panel.transform, true, (i - 1) * 200);
            var info = card.AddComponent<BatSelectionUIInfo>();
            info.myBatIndex = i;
            info.selectedImage = Ui("Selected", card.transform, false);
            info.lockedImage = Ui("Locked", card.transform);
            Click(card, info.OnSelect);
        }
        Btn("BatCloseButton", panel.transform, Show(panel, false));

        infoUI.infoPanel = Ui("BatInfoPanel", panel.transform, false);
        var infoPanel = infoUI.infoPanel.transform;
        infoUI.strokeTxt = Txt("StrokeText", infoPanel);
        infoUI.rangeTxt = Txt("RangeText", infoPanel);
        infoUI.powerTxt = Txt("PowerText", infoPanel);
        var buy = Btn("BuySelectButton", infoPanel, batUI.SelectOrBuyCosenBat);
        // The label is a child of the buy button and starts as "BUY".
        infoUI.buySelectTxt = Txt("BuySelectText", buy.transform, "BUY");
        Btn("BatInfoCloseButton", infoPanel, infoUI.HidePanel);
        return panel;
    }

    /// <summary>
    /// Builds the tournament carousel, with one card per entry of allTournaments. It sizes the UI's
    /// card array to match.
    /// </summary>
    static GameObject BuildTournamentPanel(GameManager gm, Transform canvas)
    {
        var panel = Ui("TournamentPanel", canvas, false);
        var tourUI = panel.AddComponent<CricketTournamentSelectionUI>();
        Carousel(panel.transform, out tourUI.left, out tourUI.middle, out tourUI.right);
        tourUI.prevBtn = Btn("TournamentPrevButton", panel.transform, tourUI.Previous);
        tourUI.nextBtn = Btn("TournamentNextButton", panel.transform, tourUI.Next);
        Btn("TournamentCloseButton", panel.transform, Show(panel, false));
        var tours = gm.myTournamentManager.allTournaments;
        tourUI.totalEras = new GameObject[tours.Count];
        for (int i = 0; i < tours.Count; i++)
        {
            // Only the first card starts in the middle slot; the others wait at PAGE_X, off to the
            // right.
            var card = Ui("TournamentCard" + i, panel.transform, true, i == 0 ? 0 : PAGE_X);
            var info = card.AddComponent<SingleTournamentInfoUI>();
            info.myTourIndex = i;
            info.tournamentName = Txt("TournamentName", card.transform);
            info.tournamentPriceTxt = Txt("TournamentPrice", card.transform);
            var bracket = new TournamentUIInfo { winnerImg = Img("Winner", card.transform) };
            // Images fills arrays that TournamentUIInfo must already have sized, one image per
            // slot.
            Images(bracket.quaterFinalImg, "QuarterFinal", card.transform);
            Images(bracket.semiFinalImg, "SemiFinal", card.transform);
            Images(bracket.finalImg, "Final", card.transform);
            info.myTourUIInfo = bracket;
            info.lockPanel = Ui("LockPanel" + i, card.transform);
            // Free tournaments get a lock panel but no buy button.
            if (tours[i].tournamentPrice > 0)
                Btn("BuyTournament" + i, info.lockPanel.transform, info.BuyTheTournament);
            tourUI.totalEras[i] = card;
        }
        return panel;
    }

    /// <summary>
    /// Builds the era carousel, with one card per era. Each card shows that era's player sprite.
    /// </summary>
    static GameObject BuildEraPanel(GameManager gm, Transform canvas)
    {
        var panel = Ui("EraSelectionPanel", canvas, false);
        panel.AddComponent<Animator>().AddClipEvent("Show", false, 0.3f, "AnimationEnded");
        var eraUI = panel.AddComponent<EraSelection>();
        Carousel(panel.transform, out eraUI.left, out eraUI.middle, out eraUI.right);
        eraUI.prevBtn = Btn("EraPrevButton", panel.transform, eraUI.Previous);
        eraUI.nextBtn = Btn("EraNextButton", panel.transform, eraUI.Next);
        Btn("EraCloseButton", panel.transform, eraUI.DisapearPanel);
        for (int i = 0; i < Eras.Length; i++)
        {
            var card = Ui("EraCard" + i, panel.transform, true, i == 0 ? 0 : PAGE_X);
            var info = card.AddComponent<EraSelectionEraInfo>();
            info.assignedEraIndex = i;
            Txt("EraName", card.transform, Eras[i]);
            info.myPic = Img("EraPic", card.transform, gm.GetEraInfo(i).playerSprite).gameObject;
            info.selectedGO = Ui("Selected", card.transform, false);
            info.lockedTextGO = Txt("LockedText", card.transform, "LOCKED").gameObject;
            // The select buttons start non-interactable, so Program's press command skips them
            // until a script enables them.
            info.selectBtn = Btn("SelectEra" + i, card.transform, info.SelectThisEra, false);
            info.selectbuttonText = Txt("SelectEraText", info.selectBtn.transform, "SELECT");
            // eraUI.totalEras is written by index, so it must already hold four slots.
            eraUI.totalEras[i] = card;
        }
        return panel;
    }

    /// <summary>
    /// Builds the gun store: one page per era, each with three gun cards, and a shared info panel
    /// with per-era note sprites.
    /// </summary>
    static GameObject BuildGunStore(Transform canvas, Sprite[,] gunSprites)
    {
        var panel = Ui("GunStorePanel", canvas, false);
        panel.AddComponent<Animator>().AddClipEvent("Show", false, 0.3f, "DisableThisGO");
        var store = panel.AddComponent<GunSelection>();
        Carousel(panel.transform, out store.left, out store.middle, out store.right);
        store.prevBtn = Btn("GunPrevButton", panel.transform, store.Previous);
        store.nextBtn = Btn("GunNextButton", panel.transform, store.Next);
        Btn("GunStoreCloseButton", panel.transform, store.HideGunSelection);
        // The unlock and earn buttons start hidden, and the Disabled objects that stand in for
        // them start shown.
        store.availableUnlockRandom = Btn("UnlockRandomButton", panel.transform, store.SelectRandomGunFromLatestEra).gameObject;
        store.availableUnlockRandom.SetActive(false);
        store.unlockRandomGO = Ui("UnlockRandomDisabled", panel.transform);
        store.availableEarnCoin = Btn("EarnCoinsButton", panel.transform, store.WatchAdsToEarnCoins).gameObject;
        store.availableEarnCoin.SetActive(false);
        store.earnCoinGO = Ui("EarnCoinsDisabled", panel.transform);
        store.blockerGO = Ui("Blocker", panel.transform, false);

        for (int e = 0; e < Eras.Length; e++)
        {
            var page = Ui("GunEraPage" + e, panel.transform, true, e == 0 ? 0 : PAGE_X);
            store.totalEras[e] = page;
            for (int g = 0; g < 3; g++)
            {
                // The id "e_g", for example "2_1", makes the names of buttons and info panels
                // unique across pages, which Program's Find needs to tell them apart.
                string id = e + "_" + g;
                // The three cards sit at x -250, 0 and 250 on their page.
                var card = Ui("GunCard" + id, page.transform, true, (g - 1) * 250);
                var info = card.AddComponent<GunSelectionGunInfo>();
                info.assignedEraIndex = e;
                info.assignedGunIndex = g;
                // Each card gets a new GunInfo, but the sprite is the one it shares with the
                // reward panel.
                info.myGunInfo = Gun(gunSprites[e, g]);
                info.gunImage = Img("GunImage", card.transform, info.myGunInfo.gunSprite);
                info.gunName = Txt("GunName", card.transform);
                info.selectedGO = Ui("Selected", card.transform, false);
                info.unlockedOutlineGO = Ui("UnlockedOutline", card.transform, false);
                info.infoPanel = Ui("InfoPanel" + id, card.transform, false);
                info.disabledPic = Ui("Disabled", card.transform);
                info.selectBtn = Btn("SelectGun" + id, card.transform, info.SelectGun, false);
                Btn("GunInfoButton" + id, card.transform, info.ShowInfo);
            }
        }

        var gunInfo = Ui("GunInfo", panel.transform).AddComponent<GunInfoPanel>();
        gunInfo.infoPanel = Ui("GunInfoPanel", gunInfo.transform, false);
        var infoPanel = gunInfo.infoPanel.transform;
        gunInfo.notPanelImg = Img("NotPanelImage", infoPanel);
        gunInfo.gunImage = Img("GunInfoImage", infoPanel);
        gunInfo.gunName = Txt("GunInfoName", infoPanel);
        gunInfo.gunDiscription = Txt("GunInfoDescription", infoPanel);
        var close = Btn("GunInfoCloseButton", infoPanel, Show(gunInfo.infoPanel, false));
        // The close button gets an Image only after its Button is made, and that Image is kept on
        // the panel.
        gunInfo.crossBtnImg = close.gameObject.AddComponent<Image>();
        for (int e = 0; e < Eras.Length; e++)
        {
            gunInfo.notPanels[e] = Art(Eras[e] + " Note", 300, 200);
            gunInfo.notCloseBtns[e] = Art(Eras[e] + " Close", 30, 30);
        }
        return panel;
    }

    /// <summary>
    /// Builds the reward panel's cards from whatever length RewardSystem gives myCards. Each card
    /// is assigned one gun from the shared table.
    /// </summary>
    static GameObject BuildRewardPanel(Transform canvas, Sprite[,] gunSprites)
    {
        var panel = Ui("RewardPanel", canvas, false);
        var rewards = panel.AddComponent<RewardSystem>();
        rewards.blockerForClaim = Ui("ClaimBlocker", panel.transform, false);
        for (int i = 0; i < rewards.myCards.Length; i++)
        {
            // The cards are centred around x 0, 200 apart. With four cards they sit at -300, -100,
            // 100 and 300.
            var card = Ui("RewardCard" + i, panel.transform, true, (i - 1.5f) * 200);
            var reward = card.AddComponent<RewardCard>();
            reward.gunImage = Img("RewardGunImage", card.transform, null, false);
            reward.gunName = Txt("RewardGunName", card.transform, "", false);
            reward.coinText = Txt("RewardCoinText", card.transform, "", false);
            // Card i takes era i / 2 and gun i % 2 + 1. For example, i = 3 gives [1, 2]. Gun
            // column 0 is never used, and more than eight cards would run past the four eras.
            reward.myAssignedGun = Gun(gunSprites[i / 2, i % 2 + 1]);
            Click(card, reward.Clicked);
            rewards.myCards[i] = reward;
        }
        rewards.rewardBtnGO = Btn("ClaimButton", panel.transform, rewards.ClaimingReward).gameObject;
        rewards.rewardBtnGO.SetActive(false);
        return panel;
    }

    /// <summary>
    /// Makes a blank w x h texture sprite with a centred pivot at 100 px per unit, so 40 px is 0.4
    /// units. The name is what identifies the sprite.
    /// </summary>
    static Sprite Art(string name, int w, int h)
    {
        var sprite = Sprite.Create(new Texture2D(w, h), new Rect(0, 0, w, h), new Vector2(0.5f, 0.5f), 100);
        sprite.name = name;
        return sprite;
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    /// <summary>
    /// Every gun gets the same range of 2 and damage of 1. Its name and its shot and reload clip
    /// names all come from the sprite's name.
    /// </summary>
    static GunInfo Gun(Sprite sprite)
    {
        return new GunInfo { gunName = sprite.name, gunSprite = sprite, myType = WeaponType.Gun, range = 2, damage = 1,
            mySound = Clip(sprite.name + " Shot"), myReloadSound = Clip(sprite.name + " Reload") };
    }

    /// <summary>
    /// Returns the same object it was given so that calls can chain. All it adds is the
    /// Engine.Prefab registration.
    /// </summary>
    static GameObject Prefab(GameObject root)
    {
        Engine.Prefab(root);
        return root;
    }

    static GameObject SpritePrefab(string name, int w, int h, bool body)
    {
        var go = Obj(name, null);
        Sr(go, Art(name, w, h));
        if (body)
            go.AddComponent<Rigidbody2D>();
        return Prefab(go);
    }

    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, bool active = true)
    {
        return Place(new GameObject(name), parent, x, y, active);
    }

    /// <summary>
    /// Differs from Obj only in the RectTransform for canvas children, and in putting active before
    /// the coordinates.
    /// </summary>
    static GameObject Ui(string name, Transform parent, bool active = true, float x = 0, float y = 0)
    {
        return Place(new GameObject(name, typeof(RectTransform)), parent, x, y, active);
    }

    /// <summary>
    /// The parent is set without keeping the world position, so x and y are local to the parent, or
    /// world coordinates if there is none. The active flag is applied last.
    /// </summary>
    static GameObject Place(GameObject go, Transform parent, float x, float y, bool active)
    {
        if (parent != null)
            go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        go.SetActive(active);
        return go;
    }

    static SpriteRenderer Sr(GameObject go, Sprite sprite)
    {
        var renderer = go.AddComponent<SpriteRenderer>();
        renderer.sprite = sprite;
        return renderer;
    }

    static Image Img(string name, Transform parent, Sprite sprite = null, bool active = true)
    {
        var image = Ui(name, parent, active).AddComponent<Image>();
        image.sprite = sprite;
        return image;
    }

    static Text Txt(string name, Transform parent, string text = "", bool active = true)
    {
        var label = Ui(name, parent, active).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Btn(string name, Transform parent, UnityAction onClick, bool interactable = true)
    {
        return Click(Ui(name, parent), onClick, interactable);
    }

    /// <summary>
    /// Adds a Button to an existing object, registers the one listener, and then sets interactable.
    /// Btn uses it on a new child; cards use it on themselves.
    /// </summary>
    static Button Click(GameObject go, UnityAction onClick, bool interactable = true)
    {
        var button = go.AddComponent<Button>();
        button.onClick.AddListener(onClick);
        button.interactable = interactable;
        return button;
    }

    /// <summary>
    /// The target and the flag are captured at build time, so the button always sets that one
    /// object to that one state.
    /// </summary>
    static UnityAction Show(GameObject go, bool active)
    {
        return () => go.SetActive(active);
    }

    /// <summary>
    /// Exchanges the two objects' own active flags. If both are equal, neither changes.
    /// </summary>
    static void Swap(GameObject a, GameObject b)
    {
        bool aActive = a.activeSelf;
        a.SetActive(b.activeSelf);
        b.SetActive(aActive);
    }

    /// <summary>
    /// The side slots sit at -PAGE_X and PAGE_X, and the middle one at the panel's origin.
    /// </summary>
    static void Carousel(Transform panel, out Transform left, out Transform middle, out Transform right)
    {
        left = Ui("Left", panel, true, -PAGE_X).transform;
        middle = Ui("Middle", panel).transform;
        right = Ui("Right", panel, true, PAGE_X).transform;
    }

    static void Images(Image[] slots, string name, Transform parent)
    {
        for (int i = 0; i < slots.Length; i++)
            slots[i] = Img(name + i, parent);
    }

    /// <summary>
    /// Sets a non-public instance field. If no such field exists, GetField returns null and the
    /// call throws a NullReferenceException.
    /// </summary>
    static void SetPrivate(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
