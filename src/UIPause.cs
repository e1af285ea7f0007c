/*
 * Pause menu whose restart and quit buttons follow the current game mode's rules.
 */
using OHM.UnityToolkit.Ads;
using UnityEngine;
using UnityEngine.UI;

public class UIPause : UIMenu
{
    [SerializeField]
    private UISettings settings;
    [SerializeField]
    private Button restartButton;
    [SerializeField]
    private Button quitButton;

    public override void Show()
    {
        base.Show();

        restartButton.gameObject.SetActive(metaGameController.coreGame.GameMode.CanRestartOnPause());
        quitButton.gameObject.SetActive(metaGameController.coreGame.GameMode.CanExitOnPause());
    }

    public void Resume()
    {
        metaGameController.coreGame.Resume();
        OnInteraction("resume");
    }

    public void Quit()
    {
        metaGameController.Quit();
        OnInteraction("quit");
    }


    /// <summary>
    /// Back goes through Resume, which resumes the game and so leads UIRootController to hide this
    /// menu.
    /// </summary>
    public override bool OnBack()
    {
        Resume();
        OnInteraction("back");
        return true;
    }

    public void Restart()
    {
        metaGameController.Restart();
        OnInteraction("restart");
    }

    public void Settings()
    {
        settings.Show();
        OnInteraction("settings");
    }
}
