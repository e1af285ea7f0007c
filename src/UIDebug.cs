/*
 * Debug panel actions that write straight into the stored player data and save after each change,
 * plus an FPS toggle and a turn counter refreshed at every turn start.
 */
using OHM.UnityToolkit.Pooling;
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIDebug : MonoBehaviour
{
    [SerializeField]
    private MetaGameController metaGameController;

    [SerializeField]
    private GameObject fps;
    [SerializeField]
    private Text turnCount;

    public void Awake()
    {
    }

    public void Start()
    {
        metaGameController.coreGame.onTurnStart.AddListener(OnTurnStart);
    }

    public void ToggleFps()
    {
        fps.SetActive(!fps.activeSelf);
    }

    public void ToggleForceWhiteDecrement(bool forced)
    {
    }

    public void ResetData()
    {
        metaGameController.ResetData();
    }

    public void Rich()
    {
        // Sets the currency to exactly 1000 rather than adding to it.
        metaGameController.StoredPlayerData.inventory.SetCount(PlayerStoredTUType.CURRENCY, 1000);
        metaGameController.SavePlayerData();
    }

    public void Poor()
    {
        metaGameController.StoredPlayerData.inventory.SetCount(PlayerStoredTUType.CURRENCY, 0);
        metaGameController.SavePlayerData();
    }

    public void UnlockAllSkins()
    {
        foreach (var skin in metaGameController.skins.skins)
        {
            metaGameController.UnlockSkin(skin);
        }
        foreach (var bg in metaGameController.backgrounds.backgrounds)
        {
            metaGameController.UnlockBg(bg);
        }
        metaGameController.SavePlayerData();
    }

    /// <summary>
    /// Backdates lastDailyBonusTime so that it plus dailyBonusDelaySeconds lands delaySec seconds
    /// from now. Example: with an 86400 s delay and delaySec 60, the stored time is now minus 86340
    /// s. The value is stored as UTC ticks.
    /// </summary>
    public void SetDailyGiftDelay(int delaySec)
    {
        var span = TimeSpan.FromSeconds(delaySec);
        var limitTime = DateTime.UtcNow - TimeSpan.FromSeconds(metaGameController.metaDef.dailyBonusDelaySeconds) + span;
        metaGameController.StoredPlayerData.lastDailyBonusTime = limitTime.Ticks;
        metaGameController.SavePlayerData();
    }

    public void ToggleNoAds(bool enabled)
    {
        metaGameController.StoredPlayerData.inventory.SetCount(PlayerStoredTUType.NO_AD, enabled ? 1 : 0);
        metaGameController.SavePlayerData();
    }

    private void OnTurnStart()
    {
        turnCount.text = metaGameController.coreGame.GameState.turn.ToString();
    }
}
