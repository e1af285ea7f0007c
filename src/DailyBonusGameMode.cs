/*
 * Game mode lasting a single shot. Spawning works like a normal game, but the first end of turn
 * fires onDailyBonusEnded and ends the game. Powered shots get no extra force, since the force
 * always interpolates between the minimum and maximum.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Inventory;

public class DailyBonusGameMode : GameModeBase
{
    private SpawnerController spawnerController;

    public UnityEvent onDailyBonusEnded;

    private int startStarsCount;

    public DailyBonusGameMode()
    {

    }

    public override void Restart()
    {
        spawnerController = new SpawnerController(coreDef.spawningDef);
    }

    public override void EndTurn()
    {
        onDailyBonusEnded.Invoke();
        // A null origin is passed, and this mode's GameOver ignores it.
        coreController.GameOver(null);
    }

    public override void StartTurn()
    {
    }

    public override InitialPositions SpawnInitial(System.Random random)
    {
        return spawnerController.DrawFirst(random);
    }

    public override List<DrawnBall> SpawnNext(System.Random random)
    {
        return spawnerController.DrawNexts(random);
    }

    public override float GetShootForce(float ratio)
    {
        // Mathf.Lerp clamps ratio to 0..1; with a minimum of 10 and a maximum of 30, a ratio of
        // 0.5 gives 20.
        return Mathf.Lerp(coreDef.shotForceMin, coreDef.shotForceMax, ratio);
    }

    public override void ShootUpdate()
    {

    }

    public override void GameOver(Transform origin)
    {
    }

    public override void Continue()
    {

    }

    public override bool CanRestartOnPause()
    {
        return false;
    }

    public override bool CanExitOnPause()
    {
        return true;
    }
}
