/*
 * Groups spawn markers: its positions are every SpawnPosition on this object and its children.
 */
using UnityEngine;

public class InitialPositions : MonoBehaviour
{


    public SpawnPosition[] GetPositions()
    {
        return GetComponentsInChildren<SpawnPosition>();
    }
}
