/*
 * Every test starts from the scene GameTest builds on an empty save folder (50 coins, best 0) and
 * drives it with the host's call, drag, key, frames and settle commands. Results are checked in
 * three places: the screen text that show prints, the saved inventory or JSON, and live scene
 * objects. Some steps call into the game directly, such as OnHit on a ball's destroyer or a
 * changed definition field, to reach a state without depending on aim or long waits. Load rebuilds
 * the scene on the same save folder, which is how persistence across runs is checked.
 */
using System.Linq;
using System.Reflection;
using OHM.UnityToolkit;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>One test for each job the game sets out to do, driven as the host drives it.</summary>
public class JobTests : GameTest
{
    [Fact]
    public void Start_ShowsMainMenuWithSkinBackgroundCoinsBestAndGift()
    {
        // Sixty frames pass first, so the checks apply to the menu and HUD after start-up, not to
        // their first frame.
        Run("frames 60");
        var screen = Show();
        Contains(screen, "menu Canvas/UIRoot/MainMenu\n");
        Contains(screen, "SkinButtonImage: skin_white");
        // The default background and colour appear on the menu's shop button; the same colour
        // shows on the game background in the power-shot test.
        Contains(screen, "BgButtonImage: bg_felt_shop #1A8040FF");
        Contains(screen, "text Canvas/Hud/HudCoins: 50");
        Contains(screen, "text Canvas/Hud/HudBest: 0");
        Contains(screen, "DailyGift: On=True");
    }

    [Fact]
    public void DefaultGame_ShotScoresPaysCoinFillsGaugeAndStartsNextTurn()
    {
        StartDefault();
        Contains(Show(), "TutoText: Drag back and release to shoot");
        // The ball count is taken before the shot so that the spawn of the next turn can be
        // checked afterwards.
        int balls = Object.FindObjectsOfType<GoodBall>().Length;
        ShootUp();
        var screen = Show();
        Contains(screen, "CoreGameUI/Top/Score: 1");
        Contains(screen, "Popups/PoppingScore: +1");
        // One scoring hit shows as a quarter of the power gauge.
        Contains(screen, "PowerGauge: power_gauge #FFFFFFFF fill 0.25");
        Contains(screen, "text Canvas/Debug/Turn: 1");
        Contains(screen, "TutoText: Do not touch the bomb!");
        // This is the starting 50 coins plus one for the single scored ball.
        Assert.Equal(51, Coins);
        // One ball is gone after the score of 1, so a count at least equal to the starting one
        // means the next turn spawned at least one ball.
        Assert.True(Object.FindObjectsOfType<GoodBall>().Length >= balls, "the next turn spawns at least one ball");
        Assert.Equal(1, Find<TimedBadBall>().TurnCount);
        Assert.True(Core.CanShoot);
    }

    [Fact]
    public void DefaultGame_BombTimerEndsTheGame()
    {
        StartDefault();
        // With the limit lowered to 1, the turn count of 1 that a single shot gives (checked in
        // the default-game test) sets the bomb off and ends the game.
        Find<TimedBadBall>().explosionTurnCount = 1;
        ShootUp();
        Contains(Show(), "menu Canvas/UIRoot/GameOver\n");
        Assert.Null(Find<BadBall>());
    }

    [Fact]
    public void PowerShot_FullGaugeArmsItAndThePoweredBallIsSafeOnBombs()
    {
        StartDefault();
        var white = Core.WhiteBall;
        // Each good ball is hit until it is pre-destroyed, with no shot taken, so the gauge fills
        // without depending on aim.
        foreach (var destroyer in Object.FindObjectsOfType<GoodBall>().Select(b => b.GetComponent<BallHitCountDestroyer>()))
        {
            while (!destroyer.PreDestroyed) destroyer.OnHit(white);
        }
        Run("frames 60");
        Contains(Show(), "PowerGauge/UsePower");
        // The NearBlink's private sprite field is cleared, and the end of the test checks that no
        // NullReferenceException was printed, so the game must run with that field null.
        typeof(NearBlink).GetField("sprite", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Find<NearBlink>(), null);
        Run("call UICoreGame.UsePowerCombo", "frames 1");
        Assert.True(white.GetComponentInChildren<MainBall>().IsPowered);
        // While the ball is powered, the game background takes this colour; after the shot it is
        // back at the default colour.
        Contains(Show(), "sprite CoreGame/Background: bg_felt #FF591AFF");
        // Held without release, the aim line shows the armed shot; let go at the press point, it is a tap.
        var press = Camera.main.WorldToScreenPoint(new Vector3(0, -3));
        // Press and move happen on separate frames, so the game sees a held button moving from the
        // white ball at (0,-3) down to (0,-5).
        Input.mousePosition = press;
        Input.SetMouseButton(true);
        Run("frames 1");
        Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(0, -5));
        Run("frames 1");
        // A drag of 2 units down aims 2 units up: the ray runs from just above the ball at y=-2.65
        // to y=-0.65.
        Contains(Show(), "AimRay: (0.00, -2.65) -> (0.00, -0.65) #FF8000FF");
        // Releasing at the press point makes a zero-length drag, so the powered ball is still in
        // place for the shot at the bomb.
        Input.mousePosition = press;
        Input.SetMouseButton(false);
        Run("frames 1");
        ShootAtBomb();
        var screen = Show();
        // A powered ball that touches the bomb removes it without ending the game, and the power
        // is spent.
        Assert.DoesNotContain("menu Canvas/UIRoot/GameOver", screen);
        Assert.Null(Find<BadBall>());
        Assert.False(white.GetComponentInChildren<MainBall>().IsPowered);
        Contains(screen, "sprite CoreGame/Background: bg_felt #1A8040FF");
        Assert.DoesNotContain("NullReferenceException", Output.ToString());
    }

    [Fact]
    public void GameOver_ShowsScoreKeepsBestContinuesOnceRestartsAndQuits()
    {
        StartDefault();
        // HitFirstBall scores 1 without moving the white ball, so ShootAtBomb still starts from
        // (0,-3) and ends the game on a score of 1, which also becomes the best.
        HitFirstBall();
        ShootAtBomb();
        var screen = Show();
        Contains(screen, "menu Canvas/UIRoot/GameOver\n");
        Contains(screen, "GameOver/Score: 1");
        Contains(screen, "GameOver: Visible=True Best=True");
        Contains(screen, "image Canvas/UIRoot/GameOver/Continue/ContinueButton");
        Assert.Equal(1, Saved.inventory.GetCount(PlayerStoredTUType.BEST_SCORE_DEFAULT));
        Assert.Equal(1, Saved.gameCount);

        // Continue plays a rewarded ad and resumes the same game with the white ball back on the
        // table.
        Contains(Printed("call UIGameOver.Continue", "frames 2"), "rewarded video ad plays");
        Assert.True(Core.Started);
        Assert.True(Core.WhiteBall.gameObject.activeSelf);
        Assert.DoesNotContain("menu Canvas/UIRoot/GameOver", Show());

        // A second game over in the same game no longer offers Continue, because it was already
        // used once.
        Core.GameOver(Core.WhiteBall.GetComponentInChildren<MainBall>().transform);
        Run("frames 2");
        Assert.DoesNotContain("Continue/ContinueButton", Show());

        Run("call UIGameOver.Restart", "frames 2");
        Assert.True(Core.Started);
        // The +5 skips the five characters of "Ball/", leaving only the kind and number; a
        // restarted game lays out good balls numbered 1, 2, 2, 3 and a bomb numbered 1.
        var numbers = Show().Split('\n').Where(l => l.Contains("/Number: ")).Select(l => l.Substring(l.IndexOf("Ball/") + 5));
        Assert.Equal(new[] { "GoodBall/Number: 1", "GoodBall/Number: 2", "GoodBall/Number: 2", "GoodBall/Number: 3", "Bomb/Number: 1" }, numbers);
        Assert.Equal(0, Core.GameState.turn);
        // Restart also clears the used continue, so a new game may continue again.
        Assert.False(Core.GameState.continueUsed);
        // Ending the restarted game gives Quit a game-over screen to leave from.
        ShootAtBomb();
        Run("call UIGameOver.Quit", "frames 2");
        Contains(Show(), "menu Canvas/UIRoot/MainMenu\n");
        Assert.False(Core.Started);
    }

    [Fact]
    public void Pause_BackKeyResumesKeepsScreensClosesShopsThenRestartQuitAndAutoPause()
    {
        // Back on the main menu leaves it shown.
        Run("key escape");
        Contains(Show(), "menu Canvas/UIRoot/MainMenu\n");
        // Back from the skin shop closes it and returns to the main menu.
        Run("call UIMainMenu.OpenShop", "frames 1", "key escape");
        var screen = Show();
        Contains(screen, "menu Canvas/UIRoot/MainMenu\n");
        Assert.DoesNotContain("menu Canvas/UIRoot/SkinShop", screen);
        StartDefault();
        // In a game, back keeps the game screen up; pausing goes through the Pause call.
        Run("key escape");
        Contains(Show(), "menu Canvas/UIRoot/CoreGameUI\n");
        Run("call UICoreGame.Pause", "frames 1");
        Contains(Show(), "menu Canvas/UIRoot/Pause\n");
        // Pause stops time, and back from the pause screen restarts it.
        Assert.Equal(0, Time.timeScale);
        Run("key escape");
        Assert.DoesNotContain("menu Canvas/UIRoot/Pause", Show());
        Assert.Equal(1, Time.timeScale);

        // A system app pause pauses the game as well; Restart clears that pause and sets the time
        // scale back to 1.
        Run("apppause true");
        Assert.True(Core.Paused);
        Run("call UIPause.Restart", "frames 1");
        Assert.False(Core.Paused);
        Assert.Equal(1, Time.timeScale);

        // Quit from pause returns to the main menu and stops the game.
        Run("call UICoreGame.Pause", "call UIPause.Quit", "frames 1");
        Contains(Show(), "menu Canvas/UIRoot/MainMenu\n");
        Assert.False(Core.Started);
    }

    [Fact]
    public void Settings_SfxToggleSavedAndTutorialMarkedSeen()
    {
        // The argument false is passed to ToggleSFX; it reaches the AudioManager and is also
        // written to the saved JSON.
        Run("call UIMainMenu.Settings", "frames 1", "call UISettings.ToggleSFX false");
        Assert.False(Find<AudioManager>().SfxEnabled);
        Contains(SavedJson(), "\"sfxEnabled\":false");
        Run("call UISettings.ShowTuto", "frames 1");
        Contains(Show(), "Tutorial/Text: Drag to shoot the white ball");
        // Three Next calls leave the tutorial unseen; only the fourth marks it seen, closes it and
        // saves the flag.
        Run("call UITuto.Next", "call UITuto.Next", "call UITuto.Next");
        Assert.False(Meta.WasTutoSeen());
        Run("call UITuto.Next", "frames 1");
        Assert.True(Meta.WasTutoSeen());
        Assert.DoesNotContain("menu Canvas/UIRoot/Tutorial", Show());
        Contains(SavedJson(), "\"tutoSeen\":true");
    }

    [Fact]
    public void SkinShop_SelectPurchaseEquipAndGachaUnlocksTheLastBall()
    {
        // Rich sets coins to 1000, enough for the purchase and a gacha; item 2 is the blue skin.
        Run("call UIDebug.Rich", "call UIMainMenu.OpenShop", "frames 1", "call UIShopSkinItem.2.Select");
        Contains(Show(), "SkinShop/CurrentSkin: skin_blue");
        // Buying a skin equips it; selecting item 0 and equipping it goes back to white.
        Run("call UIShop.PurchaseCurrentSkin", "frames 1");
        Assert.Equal("blue", Saved.currentSkin);
        Run("call UIShopSkinItem.0.Select", "call UIShop.EquipeCurrentSkin");
        Assert.Equal("white", Saved.currentSkin);

        // The gacha runs its own game mode; 900 coins are left of the 1000 after the blue skin and
        // one draw.
        Run("call UIShop.Gacha", "frames 2");
        Assert.Equal(900, Coins);
        Assert.Same(Meta.gachaGameMode, Core.GameMode);
        var drawn = Object.FindObjectsOfType<GoodBall>().Select(b => b.GetComponent<SkinTarget>().Skin).ToList();
        // Every ball in a gacha game wears a skin the player does not own yet.
        Assert.All(drawn, s => Assert.False(Meta.IsSkinUnlocked(s)));
        // This straight shot is longer than ShootUp's; exactly one drawn skin is won and then
        // shown in the shop.
        Run("drag 0 -3 0 -5.5", "settle");
        var won = Assert.Single(drawn, s => Meta.IsSkinUnlocked(s));
        var screen = Show();
        Contains(screen, "SkinShop: Visible=True Gacha=True");
        Contains(screen, "SkinShop/CurrentSkin: skin_" + won.id);

        // Before the same shot, the first two destroyers are set to 2 and 1 hits; exactly one skin
        // is still won.
        Run("call UIShop.Gacha", "frames 2", "call BallHitCountDestroyer.0.SetHitCount 2", "call BallHitCountDestroyer.1.SetHitCount 1");
        drawn = Object.FindObjectsOfType<GoodBall>().Select(b => b.GetComponent<SkinTarget>().Skin).ToList();
        Run("drag 0 -3 0 -5.5", "settle");
        Assert.Single(drawn, s => Meta.IsSkinUnlocked(s));
        Contains(Show(), "SkinShop: Visible=True Gacha=True");
    }

    [Fact]
    public void BackgroundShop_PreviewPurchaseEquipColourAndLeaveRestores()
    {
        // Slot 1 is wood and colour slot 2 is purple. Both are previewed on the game background;
        // the colour is saved at once, but the background stays felt until it is bought.
        Run("call UIMainMenu.OpenShopBg", "frames 1", "call UIShopBgSlot.1.Select", "call UIShopBgColorSlot.2.Select");
        Contains(Show(), "sprite CoreGame/Background: bg_wood #662680FF");
        Assert.Equal("purple", Saved.currentBgColor);
        Assert.Equal("felt", Saved.currentBg);
        // Buying wood spends all 50 coins and equips it.
        Run("call UIShopBg.PurchaseCurrent", "frames 1");
        Assert.Equal(0, Coins);
        Assert.Equal("wood", Saved.currentBg);
        // With no coins left, buying slot 2 fails and space is only previewed.
        Run("call UIShopBgSlot.2.Select", "call UIShopBg.PurchaseCurrent", "frames 1");
        Assert.False(Meta.IsBgUnlocked(Meta.backgrounds.backgrounds[2]));
        Contains(Show(), "sprite CoreGame/Background: bg_space");
        // Back restores the owned wood with purple, not the space preview.
        Run("call UIShopBg.Back", "frames 1");
        var screen = Show();
        Contains(screen, "sprite CoreGame/Background: bg_wood #662680FF");
        Contains(screen, "menu Canvas/UIRoot/MainMenu\n");
        Contains(screen, "BgButtonImage: bg_wood_shop #662680FF");

        // A colour name that matches no colour is saved and the scene rebuilt; the shop then shows
        // that colour as white, without a NullReferenceException.
        Saved.currentBgColor = "gone";
        Meta.SavePlayerData();
        Load("game");
        Run("call UIMainMenu.OpenShopBg", "frames 1", "call UIShopBgSlot.0.Select");
        Contains(Show(), "sprite CoreGame/Background: bg_wood #FFFFFFFF");
        Run("call UIShopBgColorSlot.1.Select");
        Contains(Show(), "sprite CoreGame/Background: bg_felt #1A4C99FF");
        Assert.DoesNotContain("NullReferenceException", Output.ToString());
    }

    [Fact]
    public void DailyBonus_FreeOneShotStarsThenCountdownAdAndQuit()
    {
        // The bonus delay is one second only for the first start and is put back straight after,
        // so the countdown checked later comes from the real delay.
        int delay = Meta.metaDef.dailyBonusDelaySeconds, starts = 0;
        Meta.metaDef.dailyBonusDelaySeconds = 1;
        Core.onGameStarted.AddListener(() => starts++);
        Run("call UIMainMenu.StartDailyBOnus", "frames 1");
        Assert.Equal(1, starts);
        Meta.metaDef.dailyBonusDelaySeconds = delay;
        Assert.Same(Meta.dailybonusGameMode, Core.GameMode);
        // After one long shot, the bonus game ends on the post-bonus screen with the game stopped.
        Run("drag 0 -3 0 -6", "settle");
        var screen = Show();
        Contains(screen, "menu Canvas/UIRoot/PostBonus\n");
        int stars = Core.GameState.inventory.GetCount(CoreGameTUType.CURRENCY);
        Assert.True(stars > 0);
        Contains(screen, "PostBonus/Stars: " + stars);
        // Stars won in the bonus are added to coins one for one, on top of the starting 50.
        Assert.Equal(50 + stars, Coins);
        Assert.False(Core.Started);

        // Starting the bonus again right after quitting shows the countdown and does not start a
        // game; an ad then starts it.
        Run("call UIPostBonus.Quit", "frames 1", "call UIMainMenu.StartDailyBOnus", "frames 1");
        screen = Show();
        Contains(screen, "PostBonus/TimeCont/Timer: 23:59");
        Assert.DoesNotContain("PostBonus/Stars", screen);
        Assert.False(Core.Started);
        Contains(Printed("call UIPostBonus.AdToStart", "frames 1"), "rewarded video ad plays");
        Assert.True(Core.Started);
        Assert.Same(Meta.dailybonusGameMode, Core.GameMode);
        int effects = Object.FindObjectsOfType<FX>().Length;
        // The corner bonus is the one above y=2.5; one hit on it adds exactly one effect to the
        // scene.
        var corner = Object.FindObjectsOfType<BonusClear>().First(b => b.transform.position.y > 2.5f).GetComponent<BallHitCountDestroyer>();
        corner.OnHit(Core.WhiteBall);
        Run("frames 30");
        Assert.Equal(effects + 1, Object.FindObjectsOfType<FX>().Length);
        Run("call UICoreGame.Quit", "frames 1");
        Contains(Show(), "menu Canvas/UIRoot/MainMenu\n");
    }

    [Fact]
    public void Bank_VideoGivesCoinsAndPurchaseIsRefusedUnpaid()
    {
        // A watched video pays 25 coins, taking 50 to 75.
        Run("call UIMainMenu.OpenBank", "frames 1", "call UIBank.WatchVideo");
        Assert.Equal(75, Coins);
        // With payments refused, the purchase prints unpaid and pays nothing; once payments are
        // accepted, the first IAP button pays 500.
        Contains(Printed("call IAPButton.0.Purchase"), "unpaid");
        Assert.Equal(75, Coins);
        IAPButton.PaymentsAcceptedForTests = true;
        Run("call IAPButton.0.Purchase");
        Assert.Equal(575, Coins);
        Run("call UIBank.Back", "frames 1");
        Contains(Show(), "menu Canvas/UIRoot/MainMenu\n");
    }

    [Fact]
    public void Links_LeaderboardSignsInRatingAndFacebookOpen()
    {
        var printed = Printed("call UIMainMenu.OpenLeaderboard", "call UIMainMenu.Rating", "call UIMainMenu.Facebook");
        Assert.True(Social.localUser.authenticated);
        // Opening the leaderboard signs the local user in and shows the default board.
        Contains(printed, "Leaderboard shown: " + PoolzLeaderboards.DEFAULT);
        Contains(printed, "OpenURL: market://details?id=" + Application.identifier);
        Contains(printed, "OpenURL: https://www.facebook.com/");
    }

    [Fact]
    public void Debug_PanelCheats()
    {
        // Rich sets coins to 1000 and Poor sets them to 0.
        Run("call UIDebug.Rich");
        Assert.Equal(1000, Coins);
        Run("call UIDebug.Poor", "call UIDebug.UnlockAllSkins", "call UIDebug.ToggleNoAds true", "call UIDebug.ToggleFps");
        Assert.Equal(0, Coins);
        Assert.All(Meta.skins.skins, s => Assert.True(Meta.IsSkinUnlocked(s)));
        Assert.All(Meta.backgrounds.backgrounds, b => Assert.True(Meta.IsBgUnlocked(b)));
        Assert.Equal(1, Saved.inventory.GetCount(PlayerStoredTUType.NO_AD));
        // A gift delay of 90 seconds shows as 01:29 one frame later and turns the gift off.
        Run("call UIDebug.SetDailyGiftDelay 90", "frames 1");
        var screen = Show();
        Contains(screen, "text Canvas/Debug/Fps: fps");
        Contains(screen, "DailyGift/DailyGiftTimer: 01:29");
        Contains(screen, "DailyGift: On=False");
        // ResetData returns the fresh-save state: 50 coins, skin 1 locked and the free daily bonus
        // available again.
        Run("call UIDebug.ResetData");
        Assert.Equal(50, Coins);
        Assert.False(Meta.IsSkinUnlocked(Meta.skins.skins[1]));
        Assert.True(Meta.CanStartFreeDailyBonus());

        // These set the static destroy settings that the GameTest constructor resets for every
        // test; with immediate destroy on, a hit ball is gone one frame later.
        Run("call UICoreGame.ChangeDestroyDelay 2", "call UICoreGame.ToggleImmediateDestroy true");
        StartDefault();
        var destroyer = Object.FindObjectsOfType<BallHitCountDestroyer>().First(d => d.hitCountRemain == 1);
        destroyer.OnHit(Core.WhiteBall);
        Run("frames 1");
        // The check compares with == because Unity's == reports a destroyed object as null.
        Assert.True(destroyer == null);
        Assert.Equal(2f, BallHitCountDestroyer.delayDestroy);
    }

    [Fact]
    public void Ads_PlayBetweenGamesUnlessNoAd()
    {
        StartDefault();
        // After 1900 frames of play, the game over and Restart show a video ad; with NoAd set, the
        // same wait and Quit show none.
        Run("frames 1900");
        ShootAtBomb();
        Contains(Printed("call UIGameOver.Restart", "frames 1"), "Ad: a video ad plays");
        Assert.True(Core.Started);

        Run("call UIDebug.ToggleNoAds true", "frames 1900");
        ShootAtBomb();
        Assert.DoesNotContain("Ad:", Printed("call UIGameOver.Quit", "frames 1"));
        Contains(Show(), "menu Canvas/UIRoot/MainMenu\n");
    }

    [Fact]
    public void Progress_IsSavedAndLoadedAcrossRuns()
    {
        // Item 3 is the star skin. It is equipped, and a game scoring 1 is played before the scene
        // is rebuilt on the same save folder.
        Run("call UIDebug.Rich", "call UIDebug.UnlockAllSkins", "call UIMainMenu.OpenShop", "frames 1", "call UIShopSkinItem.3.Select", "call UIShop.EquipeCurrentSkin");
        StartDefault();
        HitFirstBall();
        ShootAtBomb();
        Load("game");
        Run("frames 60");
        var screen = Show();
        Contains(screen, "HudCoins: 1000");
        Contains(screen, "HudBest: 1");
        Contains(screen, "SkinButtonImage: skin_star");
        Contains(screen, "MainMenu: Visible=True First=False");
        // The unlock from UnlockAllSkins is still there after the reload.
        Assert.True(Meta.IsSkinUnlocked(Meta.skins.skins[4]));
    }

    [Fact]
    public void Extras_Benchmark03TryTestMenuAndIAPTestLogs()
    {
        // These lines are printed while the constructor builds the scene, so they are searched for
        // in the whole output.
        Contains(Output.ToString(), "Type IAPButton found");
        Contains(Output.ToString(), "IAPTest2");
        var tried = Printed("call SpawningDef.Try");
        Contains(tried, "==== 199====");
        Contains(tried, "GOOD => ");
        StartDefault();
        Run("call FireFxTarget.Go", "frames 30");
        Assert.True(Find<FireFxTarget>().GetComponent<ParticleSystem>().particleCount > 0);

        Load("benchmark03");
        // Each benchmark scene shows twelve texts reading "@"; the text-mesh version also prints
        // their size and colour.
        Assert.Equal(12, Count(Show(), ": @"));
        Load("benchmark03-textmesh");
        Assert.Equal(12, Count(Show(), ": @ size 96 #FFFF00FF"));
    }
}
