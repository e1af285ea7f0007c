/*
 * Resets the object's world rotation to a set value every frame, cancelling any rotation it
 * inherits or is given.
 */
using UnityEngine;

public class FixedRotation : MonoBehaviour
{
    public Quaternion fixedRotation = Quaternion.identity;

    void Update()
    {
        transform.rotation = fixedRotation;
    }
}
