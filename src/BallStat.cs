/*
 * Copies the configured drag, mass, physics material and uniform scale onto the nearest
 * Rigidbody2D on this object or a parent, at Start or whenever ApplyNow is called.
 */
using UnityEngine;

public class BallStat : MonoBehaviour
{
    public PhysicsMaterial2D physicMat;
    public float drag;
    public float size;
    public float mass;
    public bool applyOnStart = true;

    public void Start()
    {
        if (applyOnStart)
        {
            ApplyNow();
        }
    }

    public void ApplyNow()
    {
        Rigidbody2D r = GetComponentInParent<Rigidbody2D>();
        if (r)
        {
            r.drag = drag;
            r.mass = mass;
            r.sharedMaterial = physicMat;
            // The scale goes on the rigidbody's transform, which may belong to a parent of this
            // component.
            r.transform.localScale = new Vector3(size, size);
        }
    }
}
