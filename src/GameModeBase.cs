/*
 * Contract each game mode fills for the controller: spawn draws, shot force, turn, game-over and
 * continue hooks, and pause permissions. Setup must pass in the controller before any hook uses
 * coreController, and OnBallSpawned and ShootUpdate do nothing by default.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class GameModeBase : MonoBehaviour
{
    public CoreDef coreDef;

    protected CoreGameController coreController;

    public void Setup(CoreGameController coreController)
    {
        this.coreController = coreController;
    }

    public abstract bool CanRestartOnPause();
    public abstract bool CanExitOnPause();
    public abstract void Restart();
    public abstract InitialPositions SpawnInitial(System.Random random);
    public abstract List<DrawnBall> SpawnNext(System.Random random);
    public abstract void EndTurn();
    public abstract void StartTurn();
    public abstract void GameOver(Transform origin);
    public abstract void Continue();
    public abstract float GetShootForce(float ratio);
    public virtual void OnBallSpawned(Ball ball)
    {
    }

    public virtual void ShootUpdate()
    {
    }
}
