/*
 * Tests for the game's rules, run in two ways. Some build spawner definitions directly and draw
 * turns with a seeded System.Random. Others start the default game, feed it scripted commands
 * through Run, then check the screen text from Show, the scorer, the saved state and the coin
 * count. EndTurnRecorder keeps its calls in one static list shared by all instances, so its test
 * clears that list before adding recorders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OHM.UnityToolkit;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The rules the jobs rest on: spawning, scoring, turn end, hit counts, the gacha pool, the daily delay and purchases.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// A pool with a single entry, so the only count it can give is count; the tests use it to make
    /// spawn counts fixed.
    /// </summary>
    private static BallScorePoolElem Pool(int count) => new BallScorePoolElem { element = count, weight = 1 };

    /// <summary>
    /// Pins each range to one value (score, a bad-ball interval of 2, a bad score of 5) so draws
    /// are predictable; start is the first turn the section covers.
    /// </summary>
    private static SpawningSection Section(int start, int score, int goodCount) => new SpawningSection
    {
        startMinTurn = start, minScore = score, maxScore = score, minBadBallTurns = 2, maxBadBallTurns = 2,
        goodSpawnCountPool = new List<BallScorePoolElem> { Pool(goodCount) }, badSpawnCountPool = new List<BallScorePoolElem> { Pool(1) },
        minBadScore = 5, maxBadScore = 5,
    };

    [Fact]
    public void Spawner_FollowsSectionsByTurnAndSpawnsBadBallsAtTheDrawnInterval()
    {
        var def = ScriptableObject.CreateInstance<SpawningDef>();
        def.sections = new List<SpawningSection> { Section(0, 1, 1), Section(3, 4, 2) };
        // A chance of 100 puts coins on every good ball, which is why each G entry ends in c.
        def.goodHasCoinChance = 100;
        var spawner = new SpawnerController(def);
        var random = new System.Random(7);
        var turns = Enumerable.Range(0, 6).Select(_ => spawner.DrawNexts(random)).ToList();

        // Encodes a turn as type initial, score, and a trailing c when coins were given; for
        // example, a good ball of score 4 with coins gives G4c.
        string Describe(List<DrawnBall> turn) => string.Join(",", turn.Select(b => b.type.ToString()[0] + b.score.ToString() + (b.coins > 0 ? "c" : "")));
        // Turns 0 to 2 use the first section (score 1, one good ball), and turns 3 to 5 use the
        // second (score 4, two good balls); bad balls of score 5 come on turns 2 and 5.
        Assert.Equal(new[] { "G1c", "G1c", "G1c,B5", "G4c,G4c", "G4c,G4c", "G4c,G4c,B5" }, turns.Select(Describe));

        // With no sections the spawner returns an empty list and logs a message rather than
        // throwing.
        Assert.Empty(new SpawnerController(ScriptableObject.CreateInstance<SpawningDef>()).DrawNexts(random));
        Contains(Output.ToString(), "No section defined");
    }

    [Fact]
    public void Spawner_FirstLayoutCountsAsATurn()
    {
        var layouts = Core.GetComponentsInChildren<InitialPositions>();
        var def = ScriptableObject.CreateInstance<SpawningDef>();
        def.sections = new List<SpawningSection> { Section(0, 1, 1), Section(1, 3, 1) };
        def.initialSpawns = new List<InitialPositions> { layouts[0] };
        var spawner = new SpawnerController(def);
        var random = new System.Random(1);
        // A configured layout is returned and uses up turn 0, so the next draw already falls in
        // the section starting at turn 1 (score 3).
        Assert.Same(layouts[0], spawner.DrawFirst(random));
        Assert.Equal(3, spawner.DrawNexts(random)[0].score);

        // With no configured layouts, DrawFirst still returns some layout, yet the next draw gets
        // score 1 from the first section.
        def.initialSpawns.Clear();
        spawner = new SpawnerController(def);
        Assert.NotNull(spawner.DrawFirst(random));
        Assert.Equal(1, spawner.DrawNexts(random)[0].score);
    }

    [Fact]
    public void Scorer_MultipliesScoreByComboShowsTheComboMessageAndResetsEachTurn()
    {
        StartDefault();
        var scorer = Core.Scorer;
        var rewards = new CoreGameTUList();
        rewards.content.Add(new CoreGameTU(CoreGameTUType.SCORE, 10));
        rewards.content.Add(new CoreGameTU(CoreGameTUType.COMBO, 1));
        rewards.content.Add(new CoreGameTU(CoreGameTUType.POWER_COMBO, 1));
        var where = Core.WhiteBall.transform;

        // Combo starts at 1. The first call scores 10 × 1 and raises combo to 2; the second scores
        // 10 × 2 = 20 and raises it to 3, for 30 in all.
        scorer.DoScore(rewards, where);
        var second = scorer.DoScore(rewards, where);
        Assert.Equal(20, second.content[0].count);
        // The input list keeps its base count, so DoScore returns a separate list.
        Assert.Equal(10, rewards.content[0].count);
        Assert.Equal(30, scorer.Score);
        Assert.Equal(3, scorer.Combo);
        Assert.Equal(2, scorer.PowerCombo);
        Assert.Equal(0.5f, Core.GetPowerComboRatio());

        // A shot that settles ends the turn: the combo message shows the combo reached, and combo
        // drops back to 1.
        Run("drag 0 -3 0 -5", "settle");
        var screen = Show();
        Contains(screen, "ComboMessage: Good=trigger");
        Contains(screen, "ComboText: Good!");
        Contains(screen, "ComboCount: 3");
        Assert.Equal(1, scorer.Combo);
        scorer.ResetPowerCombo();
        Assert.False(Core.HasPowerCombo());
    }

    /// <summary>
    /// Adds its priority to the shared list when end-turn reaches it, so the call order can be
    /// checked.
    /// </summary>
    private class EndTurnRecorder : MonoBehaviour, IEndTurnListener
    {
        public static readonly List<int> Calls = new List<int>();
        public int priority;

        public void OnEndTurn() => Calls.Add(priority);

        public int GetEndTurnListenerPriority() => priority;
    }

    [Fact]
    public void EndTurn_ListenersRunInAscendingPriorityOnceTheBallsStop()
    {
        StartDefault();
        EndTurnRecorder.Calls.Clear();
        foreach (int priority in new[] { 200, 5, 101 })
        {
            Core.WhiteBall.gameObject.AddComponent<EndTurnRecorder>().priority = priority;
        }
        Run("drag 0 -3 0 -5", "frames 5");
        // Five frames after the shot the balls are still moving, so no listener may have run yet.
        Assert.Empty(EndTurnRecorder.Calls);
        Run("settle");
        // Added as 200, 5, 101, but called lowest first.
        Assert.Equal(new[] { 5, 101, 200 }, EndTurnRecorder.Calls);
    }

    [Fact]
    public void HitCount_TakesOnePerHitThenScoresAndDestroysAfterTheDelay()
    {
        StartDefault();
        var destroyer = Object.FindObjectsOfType<BallHitCountDestroyer>().First(d => d.hitCountRemain == 2);
        var ball = destroyer.GetComponentInParent<Ball>();
        var text = ball.GetComponentInChildren<TMPro.TextMeshPro>();
        var white = Core.WhiteBall;

        destroyer.OnHit(white);
        Assert.Equal("1", text.text);
        Assert.Equal(new Color(0.3f, 0.8f, 0.3f), text.color);
        Assert.False(destroyer.PreDestroyed);

        // The second hit brings the count to zero. The ball is marked pre-destroyed, the destroy
        // sound counter rises once, the score gains 1, and the text colour changes.
        destroyer.OnHit(white);
        Assert.True(destroyer.PreDestroyed);
        Assert.Equal(1, BallHitCountDestroyer.destroySFXCount);
        Assert.Equal(1, Core.Scorer.Score);
        Assert.Equal(new Color(0.5f, 0.5f, 0.5f), text.color);

        // Further hits are absorbed: the count stays at 0 and the sound counter does not rise.
        destroyer.OnHit(white);
        Assert.Equal(0, destroyer.hitCountRemain);
        Assert.Equal(1, BallHitCountDestroyer.destroySFXCount);
        // Destruction is delayed: the ball still exists after 10 frames and is gone after 20. The
        // == null check relies on Unity treating destroyed objects as null.
        Run("frames 10");
        Assert.True(ball != null);
        Run("frames 10");
        Assert.True(ball == null);
    }

    [Fact]
    public void HitCount_AnInactiveBallIsNotHit()
    {
        StartDefault();
        var destroyer = Object.FindObjectsOfType<BallHitCountDestroyer>().First(d => d.hitCountRemain == 1 && d.GetComponent<GoodBall>());
        // An inactive ball keeps its hit count and gives no score when the shot passes.
        destroyer.GetComponentInParent<Ball>().active = false;
        ShootUp();
        Assert.Equal(1, destroyer.hitCountRemain);
        Assert.Equal(0, Core.Scorer.Score);
    }

    [Fact]
    public void PowerShot_ArmedGameRestartedOrQuitGoesBackToTheSavedBackground()
    {
        const string fire = "sprite CoreGame/Background: bg_felt #FF591AFF", saved = "sprite CoreGame/Background: bg_felt #1A8040FF";
        StartDefault();
        // Both ways out of a paused game must bring back the saved background.
        foreach (var leave in new[] { "call UIPause.Restart", "call UIPause.Quit" })
        {
            // Filling the inventory to powerComboValue makes the power combo usable.
            Core.GameState.inventory.SetCount(CoreGameTUType.POWER_COMBO, Core.GameMode.coreDef.powerComboValue);
            Run("call UICoreGame.UsePowerCombo", "frames 1");
            Contains(Show(), fire);
            Run("call UICoreGame.Pause", leave, "frames 1");
            Contains(Show(), saved);
        }
        // Quit, the last pass, leaves the main menu showing.
        Contains(Show(), "menu Canvas/UIRoot/MainMenu\n");
    }

    [Fact]
    public void Gacha_DrawsDistinctLockedSkinsAndRefillsThePool()
    {
        Run("call UIDebug.Rich");
        Meta.StartGacha();
        var first = Object.FindObjectsOfType<GoodBall>().Select(b => b.GetComponent<SkinTarget>().Skin).ToList();
        // The two good balls carry different skins, none of them unlocked yet.
        Assert.Equal(2, first.Distinct().Count());
        Assert.All(first, s => Assert.False(Meta.IsSkinUnlocked(s)));

        // With only eight left locked, every drawn ball carries it, and coins fall to 800.
        foreach (var skin in Meta.skins.skins.Where(s => s.id != "eight")) Meta.UnlockSkin(skin);
        Meta.StartGacha();
        Run("frames 1");
        Assert.Equal(800, Coins);
        Assert.All(Object.FindObjectsOfType<GoodBall>(), b => Assert.Equal("eight", b.GetComponent<SkinTarget>().Skin.id));

        Meta.UnlockSkin(Meta.skins.skins.Last());
        // Once Last() is unlocked as well, gacha cannot start, and calling it leaves the coins
        // unchanged.
        Assert.False(Meta.CanStartGacha());
        Meta.StartGacha();
        Assert.Equal(800, Coins);
    }

    [Fact]
    public void DailyBonus_FreeOncePerDelayAndFormatsTheTimeLeft()
    {
        Assert.True(Meta.CanStartFreeDailyBonus());
        Assert.True(Meta.StartFreeDailyBonus());
        Assert.False(Meta.StartFreeDailyBonus());
        Assert.False(Meta.CanStartFreeDailyBonus());
        // Right after a claim, the wait is just under 24 hours.
        Assert.InRange(Meta.GetFreeDailyBonusDelay().TotalHours, 23.9, 24);
        // A debug delay of 0 makes the bonus free again.
        Find<UIDebug>().SetDailyGiftDelay(0);
        Assert.True(Meta.CanStartFreeDailyBonus());

        // Hours:minutes at an hour or more, minutes:seconds under an hour, plain seconds under a
        // minute, and empty under one second.
        Assert.Equal("01:05", DailyBonusUtils.FormatRemainingTime(new TimeSpan(1, 5, 0)));
        Assert.Equal("01:30", DailyBonusUtils.FormatRemainingTime(TimeSpan.FromSeconds(90)));
        Assert.Equal("42s", DailyBonusUtils.FormatRemainingTime(TimeSpan.FromSeconds(42)));
        Assert.Equal("", DailyBonusUtils.FormatRemainingTime(TimeSpan.FromSeconds(0.5)));
    }

    [Fact]
    public void Purchases_RefusedWhenUnaffordableOrLocked()
    {
        // With no coins, gacha is refused and no game starts.
        Run("call UIDebug.Poor");
        Assert.False(Meta.CanStartGacha());
        Meta.StartGacha();
        Assert.False(Core.Started);

        var wood = Meta.backgrounds.backgrounds[1];
        Assert.False(Meta.CanPurchaseBG(wood));
        // Purchase and equip calls on a locked background do nothing. The saved background and
        // skin stay at felt and white, and coins stay at 0.
        Meta.PurchaseBg(wood);
        Meta.EquipBg(wood);
        Assert.False(Meta.IsBgUnlocked(wood));
        Assert.Equal("felt", Saved.currentBg);
        Meta.EquipSkin(Meta.skins.skins[1]);
        Assert.Equal("white", Saved.currentSkin);
        Assert.Equal(0, Coins);

        Run("call UIDebug.Rich");
        Assert.True(Meta.CanPurchaseBG(wood));
        Meta.PurchaseBg(wood);
        // Once bought, the background cannot be bought again, and coins drop to 950.
        Assert.False(Meta.CanPurchaseBG(wood));
        Assert.Equal(950, Coins);
    }
}
