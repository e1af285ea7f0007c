/*
 * Standard mode: balls are drawn from a spawner rebuilt on each restart, and a powered white ball
 * gets a fixed force instead of the interpolated one. On game over it plays two effects, and a
 * later continue removes the main one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Inventory;

public class DefaultGameMode : GameModeBase
{
    [Space]
    public FX gameoverFx;
    public FX gameoverWhiteFx;

    private GameObject gameOverFx;
    private SpawnerController spawnerController;

    public DefaultGameMode()
    {

    }

    public override void Restart()
    {
        spawnerController = new SpawnerController(coreDef.spawningDef);
    }

    public override void EndTurn()
    {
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
        float force;
        // A powered shot ignores the ratio completely.
        if (coreController.WhiteBall.GetComponentInChildren<MainBall>().IsPowered)
        {
            force = coreDef.powerShotForce;
        }
        else
        {
            force = Mathf.Lerp(coreDef.shotForceMin, coreDef.shotForceMax, ratio);
        }
        return force;
    }

    public override void GameOver(Transform origin)
    {
        // The effect is parented two levels above the origin and kept so Continue can destroy it,
        // so origin must not be null in this mode.
        gameOverFx = gameoverFx.PlayInstance(origin, origin.parent.parent).gameObject;
        // A second effect plays on the white ball under its own parent.
        gameoverWhiteFx.PlayInstance(coreController.WhiteBall.transform, coreController.WhiteBall.transform.parent);
    }

    public override void Continue()
    {
        if (gameOverFx != null)
        {
            Destroy(gameOverFx);
        }
    }

    public override bool CanRestartOnPause()
    {
        return true;
    }

    public override bool CanExitOnPause()
    {
        return true;
    }
}
