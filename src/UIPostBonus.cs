/*
 * Screen after a daily bonus round, or opened from the menu, that shows the stars earned and
 * either a countdown to the next free bonus or a restart option. Ads can start a bonus early.
 * DailyBonusUtils formats the remaining time for this screen and the main menu.
 */
using OHM.UnityToolkit.Ads;
using OHM.UnityToolkit.Localization;
using OHM.UnityToolkit.UI;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIPostBonus : UIMenu
{
    [SerializeField]
    private UIIncrementableCounter starsCount;
    [SerializeField]
    private TextMeshProUGUI timer;
    [SerializeField]
    private GameObject starsCont;
    [SerializeField]
    private GameObject timeCont;
    [SerializeField]
    private GameObject restartCont;

    [Space]
    [SerializeField]
    public VideoAdsController videoAdsController;

    public override void Show()
    {
        base.Show();
    }

    public void ShowFromGame()
    {
        starsCount.Init(0);
        // Counts up from 0 to the currency earned in the finished session.
        starsCount.SetTargetValue(metaGameController.coreGame.GameState.inventory.GetCount(CoreGameTUType.CURRENCY));
        starsCont.SetActive(true);
        Show();
    }

    public void ShowFromMenu()
    {
        starsCont.SetActive(false);
        Show();
    }

    public void Update()
    {
        var span = metaGameController.GetFreeDailyBonusDelay();
        if ((int)span.TotalSeconds > 0)
        {
            timer.text = DailyBonusUtils.FormatRemainingTime(span);
            timeCont.SetActive(true);
            restartCont.SetActive(false);
        }
        else
        {
            timeCont.SetActive(false);
            restartCont.SetActive(true);
        }
    }

    public void Restart()
    {
        // Hides only when the controller reports that the free bonus started.
        if (metaGameController.StartFreeDailyBonus())
        {
            Hide();
        }
    }

    public void Quit()
    {
        metaGameController.Quit();
        Hide();
    }

    public void AdToStart()
    {
        videoAdsController.ShowRewardedAd((res) =>
        {
            if (res == VideoAdResult.Success)
            {
                metaGameController.StartDailybonus();
                Hide();
            }
        });
    }
}

public static class DailyBonusUtils
{
    /// <summary>
    /// Chooses a format by size and formats the span as a DateTime. Example: 2 h 5 min gives
    /// "02:05", 90 s gives "01:30", and 45 s gives "45s", where the escaped s is a literal letter.
    /// Zero or less gives an empty string.
    /// </summary>
    public static string FormatRemainingTime(TimeSpan dailyGiftSpan)
    {
        if ((int)dailyGiftSpan.TotalSeconds > 0)
        {
            string textFormat;
            if ((int)dailyGiftSpan.TotalHours > 0)
            {
                textFormat = "HH:mm";
            }
            else if ((int)dailyGiftSpan.TotalMinutes > 0)
            {
                textFormat = "mm:ss";
            }
            else
            {
                textFormat = @"ss\s";
            }
            return (new DateTime(dailyGiftSpan.Ticks).ToString(textFormat));
        }
        else
            return string.Empty;
    }
}
