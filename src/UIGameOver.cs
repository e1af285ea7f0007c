/*
 * Game-over screen showing the final score, a best-score flag and a limited-time continue offer.
 * The continue button stays usable only while a countdown set in Show runs down in Update. Restart
 * and Quit pass their action through the ad controller, and Continue depends on a rewarded video
 * result.
 */
using OHM.UnityToolkit.Ads;
using OHM.UnityToolkit.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIGameOver : UIMenu
{
    [SerializeField]
    private TextMeshProUGUI scoreText;
    [SerializeField]
    private Button continueButton;

    [SerializeField]
    private GameObject continueCont;
    [SerializeField]
    private Image videoGauge;

    [SerializeField]
    private float maxVideoTime;

    [Space]
    [SerializeField]
    public VideoAdsController videoAdsController;

    [SerializeField]
    private Animator quitAnimator;

    private float currentVideoRemainingTime;

    public override void Show()
    {
        base.Show();
        var bestScore = metaGameController.StoredPlayerData.inventory.GetCount(PlayerStoredTUType.BEST_SCORE_DEFAULT);
        var score = metaGameController.coreGame.GameState.inventory.GetCount(CoreGameTUType.SCORE);

        scoreText.text = score.ToString();

        // A continue is offered only once per game; after it is used, the button and its container
        // stay hidden.
        var videoAvailable = !metaGameController.coreGame.GameState.continueUsed;
        continueButton.gameObject.SetActive(videoAvailable);
        continueButton.interactable = videoAvailable;
        continueCont.gameObject.SetActive(videoAvailable);

        if (videoAvailable)
        {
            currentVideoRemainingTime = maxVideoTime;
        }

        // Uses >=, so tying the stored best also sets the flag.
        animator.SetBool("Best", score >= bestScore);

        // Marks Quit as leading to something claimable: a new ball skin, a new background or a
        // free daily bonus.
        var ready = metaGameController.CanGetNewBallSkin() || metaGameController.CanGetNewBg() || metaGameController.CanStartFreeDailyBonus();
        quitAnimator.SetBool("Ready", ready);

    }

    public void Update()
    {
        // Example: with maxVideoTime 5 and 2.5 s left, the gauge is half full. When the time runs
        // out, the button is disabled and the gauge emptied; the countdown does not restart until
        // the next Show.
        if (currentVideoRemainingTime > 0)
        {
            videoGauge.fillAmount = currentVideoRemainingTime / maxVideoTime;
            currentVideoRemainingTime -= Time.deltaTime;
            if (currentVideoRemainingTime <= 0)
            {
                continueButton.interactable = false;
                videoGauge.fillAmount = 0;
            }
        }
    }

    public void Restart()
    {
        AdController.Instance.DoActionWithAd(() =>
        {
            metaGameController.Restart();
        });
        // Hide runs straight away, without waiting for the ad callback.
        Hide();
    }

    public void Quit()
    {
        AdController.Instance.DoActionWithAd(() =>
        {
            metaGameController.Quit();
        });
        Hide();
    }

    public void Continue()
    {
        videoAdsController.ShowRewardedAd((res) =>
        {
            if (res == VideoAdResult.Success)
            {
                // The menu is hidden only on a successful ad whose continue the controller
                // accepts; otherwise it stays open.
                if (metaGameController.Continue())
                {
                    Hide();
                }
            }
        });
    }

}
