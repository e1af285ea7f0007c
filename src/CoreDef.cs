/*
 * Editor-made assets hold the ball prefabs, the spawning rules and the shot tuning that the
 * controller and game modes read. A serializable pool entry type for specific balls is defined
 * here as well.
 */
using OHM.UnityToolkit;
using UnityEngine;

[System.Serializable]
public class SpecificBallPoolElem : RandomPoolElement<SpecificBall>
{

}

[CreateAssetMenu(fileName = "new_ball", menuName = "PoolZ/New Ball Def")]
public class BallDef : ScriptableObject
{
    public float size;
    public float mass;
    public float drag;
}

[CreateAssetMenu(fileName = "new_core_def", menuName = "PoolZ/New Core Game Def")]
public class CoreDef : ScriptableObject
{
    public Ball ballPrefab;
    public MainBall whiteBallPrefab;
    public BadBall badBallPrefab;
    public GoodBall goodBallPrefab;
    [Space]
    public Transform ballCoinPrefab;
    [Space]
    public SpawningDef spawningDef;

    [Space]
    public float shotForceMin;
    public float shotForceMax;
    public float powerShotForce;

    /// <summary>
    /// Compared with the scorer's power combo: reaching this value allows a powered shot, and combo
    /// divided by this value gives the progress ratio.
    /// </summary>
    public int powerComboValue;


}
