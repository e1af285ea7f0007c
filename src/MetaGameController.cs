/*
 * Bridges the saved player profile and the core game. Awake loads the profile from PlayerPrefs as
 * JSON, or builds a fresh one. It then binds the three game modes to the core game, shows the
 * saved background and sound setting, and subscribes to score, game end, game start and gacha
 * result events. Unlocks of skins and backgrounds are inventory units keyed by category and id.
 * Most changes pass through SavePlayerData, which writes the JSON and then raises
 * onStoredPlayerDataUpdated.
 */
using System;
using System.Collections.Generic;
using OHM.UnityToolkit;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Hub between the menus and the core game: keeps the saved player data, starts the game modes and
/// handles skins, backgrounds and the daily bonus.
/// </summary>
public class MetaGameController : MonoBehaviour
{
    /// <summary>
    /// Changing this key leaves existing saves unread, so every player would get fresh data.
    /// </summary>
    private const string saveKey = "PlayerStoredData";

    public CoreGameController coreGame;
    public DefaultGameMode defaultGameMode;
    public GachaGameMode gachaGameMode;
    public DailyBonusGameMode dailybonusGameMode;

    [Space]
    public MetaDef metaDef;
    public SkinsRef skins;
    public BackgroundsRef backgrounds;
    public AudioManager audioManager;

    [HideInInspector] public UnityEvent onGameExited = new UnityEvent();
    [HideInInspector] public UnityEvent onStoredPlayerDataUpdated = new UnityEvent();

    public PlayerStoredData StoredPlayerData { get; private set; }

    /// <summary>
    /// The save is loaded here, before any menu's Start reads it.
    /// </summary>
    private void Awake()
    {
        if (PlayerPrefs.HasKey(saveKey))
        {
            StoredPlayerData = JsonUtility.FromJson<PlayerStoredData>(PlayerPrefs.GetString(saveKey));
        }
        // Covers both an absent key and a stored string that parses to no object.
        if (StoredPlayerData == null)
        {
            StoredPlayerData = NewPlayerData();
        }

        // Each mode is bound to the same core game here, in Awake, before any Start can run one.
        defaultGameMode.Setup(coreGame);
        gachaGameMode.Setup(coreGame);
        dailybonusGameMode.Setup(coreGame);
        // Runs after the load so the saved background and sound setting show from the first frame.
        ApplyPlayerData();

        coreGame.Scorer.onScore.AddListener(OnScore);
        coreGame.onGameEnded.AddListener(OnGameEnded);
        // A game starts and is quit on the saved background, never on an armed shot's fire colour.
        coreGame.onGameStarted.AddListener(SetCurrentBg);
        gachaGameMode.onGachaResult.AddListener(OnGachaResult);
    }

    private PlayerStoredData NewPlayerData()
    {
        PlayerStoredData data = new PlayerStoredData();
        data.inventory.AddRewards(metaDef.initialInventory);
        data.currentSkin = metaDef.defaultSkin;
        data.currentBg = metaDef.defaultBg;
        // With no colours defined the id is null, GetCurrentBgColor finds nothing, and Background
        // falls back to white.
        data.currentBgColor = backgrounds.colors.Count > 0 ? backgrounds.colors[0].id : null;
        // The defaults are owned from the start.
        data.inventory.Add(new PlayerStoredTUType(PlayerStoredTUCategory.SKIN, metaDef.defaultSkin), 1);
        data.inventory.Add(new PlayerStoredTUType(PlayerStoredTUCategory.BG, metaDef.defaultBg), 1);
        return data;
    }

    /// <summary>
    /// Skins and backgrounds are owned when the stored inventory counts their category and id.
    /// </summary>
    private bool IsUnlocked(PlayerStoredTUCategory category, string id)
    {
        // Unlock writes a count of exactly 1, so unlocking twice never stacks and any count above
        // zero means owned.
        return StoredPlayerData.inventory.GetCount(new PlayerStoredTUType(category, id)) > 0;
    }

    private void Unlock(PlayerStoredTUCategory category, string id)
    {
        StoredPlayerData.inventory.SetCount(new PlayerStoredTUType(category, id), 1);
    }

    private void ApplyPlayerData()
    {
        SetCurrentBg();
        // The audio manager is optional; without one only the background is applied.
        if (audioManager)
        {
            audioManager.SetSFXEnabled(StoredPlayerData.sfxEnabled);
        }
    }

    public void SavePlayerData()
    {
        PlayerPrefs.SetString(saveKey, JsonUtility.ToJson(StoredPlayerData));
        // Flushes PlayerPrefs to storage at once rather than waiting for the application to quit.
        PlayerPrefs.Save();
        onStoredPlayerDataUpdated.Invoke();
    }

    public void ResetData()
    {
        // The old profile is replaced whole, saved, then its background and sound setting are
        // shown again.
        StoredPlayerData = NewPlayerData();
        SavePlayerData();
        ApplyPlayerData();
    }

    /// <summary>
    /// Coins earned in a game are banked at once, so quitting never loses them.
    /// </summary>
    private void OnScore(CoreGameTUList rewards, Transform scoringObject)
    {
        bool changed = false;
        // Only CURRENCY units are banked. For example, rewards of SCORE 10 and CURRENCY 2 add 2
        // coins and save once, while the score stays in the game state.
        foreach (CoreGameTU reward in rewards.content)
        {
            if (reward.type == CoreGameTUType.CURRENCY)
            {
                StoredPlayerData.inventory.Add(PlayerStoredTUType.CURRENCY, reward.count);
                changed = true;
            }
        }
        if (changed)
        {
            SavePlayerData();
        }
    }

    private void OnGameEnded()
    {
        // Every mode counts as a game played, but only the default mode can set the best score.
        StoredPlayerData.gameCount++;
        if (coreGame.GameMode == defaultGameMode)
        {
            int score = coreGame.GameState.inventory.GetCount(CoreGameTUType.SCORE);
            // A strict comparison, so matching the best score leaves it untouched.
            if (score > StoredPlayerData.inventory.GetCount(PlayerStoredTUType.BEST_SCORE_DEFAULT))
            {
                StoredPlayerData.inventory.SetCount(PlayerStoredTUType.BEST_SCORE_DEFAULT, score);
            }
        }
        SavePlayerData();
    }

    private void OnGachaResult(SkinDef skin, GameObject ballObj)
    {
        // The cost was already paid in StartGacha; the result only unlocks the drawn skin.
        UnlockSkin(skin);
        SavePlayerData();
    }

    // ============================================================
    // Games

    public void StartDefault()
    {
        coreGame.Restart(GetCurrentSkin(), defaultGameMode);
    }

    public void StartDailybonus()
    {
        coreGame.Restart(GetCurrentSkin(), dailybonusGameMode);
    }

    public void Restart()
    {
        coreGame.Restart();
    }

    public void Quit()
    {
        coreGame.Quit();
        // Restores the saved background before listeners react to the exit.
        SetCurrentBg();
        onGameExited.Invoke();
    }

    public bool Continue()
    {
        return coreGame.Continue();
    }

    public TimeSpan GetFreeDailyBonusDelay()
    {
        // Time left is last claim plus the delay minus now. With a 3600 s delay and a claim 100 s
        // ago this gives 3500 s, and it turns negative once the delay has passed.
        return new DateTime(StoredPlayerData.lastDailyBonusTime) + TimeSpan.FromSeconds(metaDef.dailyBonusDelaySeconds) - DateTime.UtcNow;
    }

    public bool CanStartFreeDailyBonus()
    {
        // The cast truncates, so 0.9 s left becomes 0 and already counts as available.
        return (int)GetFreeDailyBonusDelay().TotalSeconds <= 0;
    }

    public bool StartFreeDailyBonus()
    {
        if (!CanStartFreeDailyBonus())
        {
            return false;
        }
        // The claim is stamped and saved before the game starts, so quitting the bonus game still
        // uses up the claim.
        StoredPlayerData.lastDailyBonusTime = DateTime.UtcNow.Ticks;
        SavePlayerData();
        StartDailybonus();
        return true;
    }

    public bool WasTutoSeen()
    {
        return StoredPlayerData.tutoSeen;
    }

    public void SetTutoSeen()
    {
        StoredPlayerData.tutoSeen = true;
        SavePlayerData();
    }

    // ============================================================
    // Skins

    public SkinDef GetCurrentSkin()
    {
        // Returns null when the saved id matches no defined skin.
        return skins.skins.Find(s => s.id == StoredPlayerData.currentSkin);
    }

    public bool IsSkinUnlocked(SkinDef skin)
    {
        return IsUnlocked(PlayerStoredTUCategory.SKIN, skin.id);
    }

    public void UnlockSkin(SkinDef skin)
    {
        Unlock(PlayerStoredTUCategory.SKIN, skin.id);
    }

    public void EquipSkin(SkinDef skin)
    {
        if (IsSkinUnlocked(skin))
        {
            StoredPlayerData.currentSkin = skin.id;
            SavePlayerData();
        }
    }

    public bool CanStartGacha()
    {
        // Needs both enough coins and at least one locked skin, so a gacha cannot be bought with
        // nothing left to win.
        return StoredPlayerData.inventory.GetCount(PlayerStoredTUType.CURRENCY) >= metaDef.gachaCost.count && GetLockedSkins().Count > 0;
    }

    /// <summary>
    /// Spends the gacha cost and plays the gacha mode with the skins still locked.
    /// </summary>
    public void StartGacha()
    {
        if (!CanStartGacha())
        {
            return;
        }
        // Coins are taken and the locked skins handed to the mode before saving and restarting, so
        // the mode draws only from skins not yet owned.
        StoredPlayerData.inventory.Add(PlayerStoredTUType.CURRENCY, -metaDef.gachaCost.count);
        gachaGameMode.missingSkins = GetLockedSkins();
        SavePlayerData();
        coreGame.Restart(GetCurrentSkin(), gachaGameMode);
    }

    public bool CanGetNewBallSkin()
    {
        return CanStartGacha();
    }

    private List<SkinDef> GetLockedSkins()
    {
        return skins.skins.FindAll(s => !IsSkinUnlocked(s));
    }

    // ============================================================
    // Backgrounds

    public BackgroundDef GetCurrentBg()
    {
        return backgrounds.backgrounds.Find(b => b.id == StoredPlayerData.currentBg);
    }

    public BackgroundColorDef GetCurrentBgColor()
    {
        return backgrounds.colors.Find(c => c.id == StoredPlayerData.currentBgColor);
    }

    public bool IsBgUnlocked(BackgroundDef bg)
    {
        return IsUnlocked(PlayerStoredTUCategory.BG, bg.id);
    }

    public void UnlockBg(BackgroundDef bg)
    {
        Unlock(PlayerStoredTUCategory.BG, bg.id);
    }

    public bool CanPurchaseBG(BackgroundDef bg)
    {
        // An owned background cannot be bought again; otherwise the player's coins must cover its
        // cost.
        return !IsBgUnlocked(bg) && StoredPlayerData.inventory.GetCount(PlayerStoredTUType.CURRENCY) >= bg.cost.count;
    }

    public void PurchaseBg(BackgroundDef bg)
    {
        if (CanPurchaseBG(bg))
        {
            StoredPlayerData.inventory.Add(PlayerStoredTUType.CURRENCY, -bg.cost.count);
            UnlockBg(bg);
            SavePlayerData();
        }
    }

    public void EquipBg(BackgroundDef bg)
    {
        if (IsBgUnlocked(bg))
        {
            StoredPlayerData.currentBg = bg.id;
            // The new background is shown before the save so update listeners already see it on
            // screen.
            SetCurrentBg();
            SavePlayerData();
        }
    }

    public bool CanGetNewBg()
    {
        // True when at least one background is still locked and affordable.
        return backgrounds.backgrounds.Exists(b => CanPurchaseBG(b));
    }

    /// <summary>
    /// Shows a background and colour without saving them.
    /// </summary>
    public void SetBG(BackgroundDef bg, BackgroundColorDef color)
    {
        // Only changes what is shown; StoredPlayerData is untouched.
        coreGame.background.SetBackground(bg, color);
    }

    /// <summary>
    /// Shows the saved background and colour again.
    /// </summary>
    public void SetCurrentBg()
    {
        SetBG(GetCurrentBg(), GetCurrentBgColor());
    }

    /// <summary>
    /// Saved at once. The save's listeners run last, so a shop preview shown by them stays.
    /// </summary>
    public void SetColor(BackgroundColorDef color)
    {
        // Unlike skins and backgrounds, a colour needs no unlock before it is chosen.
        StoredPlayerData.currentBgColor = color.id;
        SetCurrentBg();
        SavePlayerData();
    }
}
