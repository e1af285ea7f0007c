/*
 * Data holder linking a spawn point to a drawn-ball description and a flag for random placement.
 */
using UnityEngine;

public class SpawnPosition : MonoBehaviour
{
    public DrawnBall ballType;
    public bool randomPos;
}
