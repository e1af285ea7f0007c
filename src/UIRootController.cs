/*
 * Connects game events to menus. Awake gives every child UIMenu, inactive ones included, the
 * controller before subscribing to game, gacha and daily-bonus events. Start then opens the main
 * menu, and later events swap the visible menu.
 */
using OHM.UnityToolkit.UI;
using UnityEngine;

public class UIRootController : MonoBehaviour
{
    [SerializeField]
    private MetaGameController metaGameController;

    public UIGameOver gameOver;
    public UICoreGame coreGame;
    public UIMainMenu mainMenu;
    public UIPause pause;
    public UIShop skinShop;
    public UIPostBonus postBonus;
    public UITuto tuto;

    private void Awake()
    {
        InitSubMenus();
        metaGameController.onGameExited.AddListener(OnGameExited);
        metaGameController.coreGame.onGameStarted.AddListener(OnCoreGameStarted);
        metaGameController.coreGame.onGameEnded.AddListener(OnCoreGameEnded);
        metaGameController.coreGame.onGamePaused.AddListener(OnCoreGamePaused);
        metaGameController.coreGame.onGameResumed.AddListener(OnCoreGameResumed);
        metaGameController.gachaGameMode.onGachaResult.AddListener(OnGachResult);
        metaGameController.dailybonusGameMode.onDailyBonusEnded.AddListener(OnBonusEnded);
    }

    void Start()
    {
        mainMenu.Show();
    }

    private void OnMetaStarted()
    {
    }

    private void OnCoreGameResumed()
    {
        pause.Hide();
    }

    private void OnCoreGamePaused()
    {
        pause.Show();
    }


    private void InitSubMenus()
    {
        // Passing true includes inactive children, so hidden menus are set up too.
        var menus = GetComponentsInChildren<UIMenu>(true);

        foreach (var menu in menus)
        {
            menu.Setup(metaGameController);
        }
    }

    public void OnGameExited()
    {
        mainMenu.Show();
        GetComponent<UIMenusController>().HideAllExcept(mainMenu);
    }

    public void OnCoreGameStarted()
    {
        coreGame.Show();
        GetComponent<UIMenusController>().HideAllExcept(coreGame);

        // The tutorial opens only in the default mode and only until it has been seen.
        if (metaGameController.coreGame.GameMode == metaGameController.defaultGameMode && !metaGameController.WasTutoSeen())
            tuto.Show();
    }

    public void OnCoreGameEnded()
    {
        // Only the default mode gets the game-over screen; gacha and daily-bonus sessions end
        // through their own result events.
        if (metaGameController.coreGame.GameMode == metaGameController.defaultGameMode)
            gameOver.Show();
    }

    private void OnGachResult(SkinDef skin, GameObject ballObj)
    {
        coreGame.Hide();
        skinShop.ShowFromGacha(skin, ballObj);
    }

    private void OnBonusEnded()
    {
        postBonus.ShowFromGame();
    }
}
