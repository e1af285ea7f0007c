/*
 * Asset describing how balls are drawn each turn: sections with score ranges, bad-ball turn
 * spacing and spawn-count pools, coin chances for good and bad balls, and a list of initial
 * layouts. The Try menu command runs 200 draws through a SpawnerController and logs each ball's
 * type and score.
 */
using System.Collections.Generic;
using OHM.UnityToolkit;
using UnityEngine;


[System.Serializable]
public class BallScorePoolElem : RandomPoolElement<int>
{

}

[System.Serializable]
public class SpawningSection
{
    public int startMinTurn;
    [Space]
    public int minScore;
    public int maxScore;
    [Space]
    public int minBadBallTurns;
    public int maxBadBallTurns;
    [Space]
    public List<BallScorePoolElem> goodSpawnCountPool;
    public List<BallScorePoolElem> badSpawnCountPool;
    [Space]
    public int minBadScore = 1;
    public int maxBadScore = 2;
}


[CreateAssetMenu(fileName = "new_spawning_def", menuName = "PoolZ/New Spawning Def")]
public class SpawningDef : ScriptableObject
{
    public List<SpawningSection> sections;
    [Space]
    public int goodHasCoinChance;
    public int badHasCoinChance;
    [Space]
    public List<InitialPositions> initialSpawns;

    [ContextMenu("Try")]
    void Try()
    {
        SpawnerController spawnerController = new SpawnerController(this);
        // A fresh unseeded System.Random, so each run logs different draws.
        System.Random random = new System.Random();
        for (int i = 0; i < 200; i++)
        {
            Debug.Log("==== " + i + "====");
            List<DrawnBall> turnDef = spawnerController.DrawNexts(random);
            foreach (DrawnBall ball in turnDef)
            {
                Debug.LogFormat("{0} => {1} ", ball.type.ToString(), ball.score.ToString());
            }
        }
    }
}
