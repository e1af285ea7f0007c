using UnityEngine;

/// <summary>
/// Marker type for the bomb ball prefab.
/// </summary>
public class BadBall : SpecificBall
{

}
