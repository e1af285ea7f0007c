/*
 * Main menu that shows the current skin and background on its shop buttons and signals available
 * rewards through animator flags. Its buttons open the shops, bank, settings and leaderboard or
 * start a game. A per-frame Update drives the daily gift timer.
 */
using OHM.UnityToolkit;
using OHM.UnityToolkit.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIMainMenu : UIMenu
{
    [SerializeField]
    private PoolzSocialController socialController;
    [SerializeField]
    private UIShop shop;
    [SerializeField]
    private UIShopBg shopBg;
    [SerializeField]
    private UIBank bank;
    [SerializeField]
    private UISettings settings;
    [SerializeField]
    private UIPostBonus postBonus;
    [SerializeField]
    private string facebookUrl;

    [Space]
    [SerializeField]
    private Image skinButtonImage;
    [SerializeField]
    private Image bgButtonImage;

    [Space]
    [SerializeField]
    private TextMeshProUGUI dailyGiftTimer;
    [SerializeField]
    private Animator dailyGiftAnimator;

    [SerializeField]
    private Animator ballSkinAnimator;
    [SerializeField]
    private Animator bgAnimator;

    public void Start()
    {
    }

    public override void Show()
    {
        base.Show();
        skinButtonImage.sprite = metaGameController.GetCurrentSkin().sprite;

        bgButtonImage.sprite = metaGameController.GetCurrentBg().shopImage;
        var bgColor = metaGameController.GetCurrentBgColor();
        // A null colour keeps the image's existing tint.
        if (bgColor != null)
        {
            bgButtonImage.color = bgColor.color;
        }

        // Flags a first launch while no game has been played.
        animator.SetBool("First", metaGameController.StoredPlayerData.gameCount == 0);

        ballSkinAnimator.SetBool("Ready", metaGameController.CanGetNewBallSkin());
        bgAnimator.SetBool("Ready", metaGameController.CanGetNewBg());
    }

    public void StartGame()
    {
        OnInteraction("StartGame");
        metaGameController.StartDefault();
        Hide();
    }

    /// <summary>
    /// Starts the free bonus when it is available. Otherwise it opens the post-bonus screen in menu
    /// mode, which hides the star count and offers the timer or an ad.
    /// </summary>
    public void StartDailyBOnus()
    {
        OnInteraction("StartDailBonus");
        if(metaGameController.CanStartFreeDailyBonus())
        {
            metaGameController.StartFreeDailyBonus();
            Hide();
        }
        else
        {
            postBonus.ShowFromMenu();
            Hide();
        }
    }

    public void OpenShop()
    {
        OnInteraction("OpenShop");
        shop.Show();
        Hide();
    }

    public void OpenShopBg()
    {
        OnInteraction("OpenShopBg");
        shopBg.Show();
        Hide();
    }

    public void OpenBank()
    {
        OnInteraction("OpenBank");
        bank.Show();
        Hide();
    }

    public void Settings()
    {
        OnInteraction("Settings");
        settings.Show();
    }

    public void Facebook()
    {
        Application.OpenURL(facebookUrl);
        OnInteraction("Settings");
    }

    public void Rating()
    {
        RatingManager.TryOpenRating();
        OnInteraction("Settings");
    }

    public void Update()
    {
        UpdateDailyGift();
    }

    public void UpdateDailyGift()
    {
        var span = metaGameController.GetFreeDailyBonusDelay();
        // The int cast truncates, so under one second left counts as ready. When ready, the timer
        // text keeps its last value and only the animator flag changes.
        if ((int)span.TotalSeconds > 0)
        {
            dailyGiftTimer.text = DailyBonusUtils.FormatRemainingTime(span);
            dailyGiftAnimator.SetBool("On", false);
        }
        else
        {
            dailyGiftAnimator.SetBool("On", true);
        }
    }

    /// <summary>
    /// Authenticates first when needed and opens the leaderboard only if authentication succeeds.
    /// </summary>
    public void OpenLeaderboard()
    {
        if (socialController.IsAuthenticated)
        {
            socialController.ShowLeaderboard(PoolzLeaderboards.DEFAULT);
        }
        else
        {
            socialController.Authenticate((res) =>
            {
                if (res)
                {
                    socialController.ShowLeaderboard(PoolzLeaderboards.DEFAULT);
                }
            });
        }
    }
}
