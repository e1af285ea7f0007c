/*
 * Empty base type that gives ball-specific components such as MainBall and TouchBadBall a common
 * type.
 */
using UnityEngine;

public class SpecificBall : MonoBehaviour
{
    
}
