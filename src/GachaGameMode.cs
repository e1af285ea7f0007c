/*
 * Prize-draw mode. Each good ball spawned gets a skin drawn without repeats from missingSkins, and
 * during shots the mode watches the good balls until one is left. It then reports that ball's skin
 * and ends the game on it. The pool refills after a restart or once it is used up, so a skin
 * repeats only after all have been handed out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using OHM.UnityToolkit;
using OHM.UnityToolkit.Inventory;

public class GachaGameMode : GameModeBase
{
    public class GachEndedEvent : UnityEvent<SkinDef, GameObject> { };

    private SpawnerController spawnerController;

    public List<SkinDef> missingSkins;
    private List<SkinDef> currentSkinPool;

    public GachEndedEvent onGachaResult = new GachEndedEvent();

    public GachaGameMode()
    {

    }

    public override void Restart()
    {
        spawnerController = new SpawnerController(coreDef.spawningDef);
        currentSkinPool = null;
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
        return Mathf.Lerp(coreDef.shotForceMin, coreDef.shotForceMax, ratio);
    }

    public override void ShootUpdate()
    {
        int count = 0;
        int leaving = 0;
        GoodBall lastBall = null;
        foreach (GoodBall goodBall in FindObjectsOfType<GoodBall>())
        {
            count++;
            lastBall = goodBall;
            // A ball counts as leaving once its hit-count destroyer has begun destruction.
            if (goodBall.GetComponentInParent<Ball>().GetComponentInChildren<BallHitCountDestroyer>().PreDestroyed)
            {
                leaving++;
            }
        }
        // Balls at zero go together when they hit each other, so once every ball left is leaving the
        // last one found is the prize, before none is left to end on.
        if (count == 1 || (count > 1 && leaving == count))
        {
            // Three good balls all leaving end on the last one found, while two balls with only
            // one leaving do not end yet. With no good balls, nothing happens.
            End(lastBall);
        }
    }

    private void End(GoodBall lastBall)
    {
        // The skin is read from the GoodBall's own object. Without a SkinTarget there, no result
        // event fires, but the game still ends.
        SkinTarget skinTarget = lastBall.GetComponent<SkinTarget>();
        if (skinTarget)
        {
            onGachaResult.Invoke(skinTarget.Skin, lastBall.gameObject);
        }
        coreController.GameOver(lastBall.transform);
    }

    public override void OnBallSpawned(Ball ball)
    {
        if (ball.GetComponentInChildren<GoodBall>())
        {
            SkinTarget skinTarget = ball.GetComponentInChildren<SkinTarget>();
            if (skinTarget)
            {
                SkinDef def = PickRandomSkinFromPool();
                skinTarget.SetSkin(def);
            }
        }
    }

    private SkinDef PickRandomSkinFromPool()
    {
        // The pool refills on first use after Restart or once every skin has been drawn. With
        // three missing skins, draws 1 to 3 all differ and draw 4 starts a fresh pool.
        if (currentSkinPool == null || currentSkinPool.Count == 0)
        {
            currentSkinPool = new List<SkinDef>(missingSkins);
        }
        // The index comes from the controller's session System.Random.
        int index = coreController.Random.ListIndex(currentSkinPool);
        SkinDef def = currentSkinPool[index];
        currentSkinPool.RemoveAt(index);
        return def;
    }

    public override void GameOver(Transform origin)
    {
        // The winning ball passed by End is hidden, so origin must not be null here.
        origin.gameObject.SetActive(false);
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
        return false;
    }
}
