/*
 * Empty marker component for walls; MutualAttractor receives instances of it through OnHitWall.
 */
using UnityEngine;

public class Wall : MonoBehaviour
{
    
}
