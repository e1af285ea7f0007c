/*
 * Turns a left-mouse drag into a shot. On press it records where the cursor ray meets the ground
 * plane, while the button is held it tracks the latest hit point, and on release it shoots away
 * from the release point toward the press point. The force ratio is the drag length divided by
 * dragDistMax, capped at 1. Valid gates the whole gesture and is set only when a press starts
 * outside a UI button while the game controller allows shooting. InputView reads MouseDownPoint,
 * LastDownPoint and Valid to draw the aim.
 */
using UnityEngine;

public class InputController : MonoBehaviour
{
    [Space]
    public float dragDistMin;
    public float dragDistMax;

    #region private
    public CoreGameController gameController;
    public Camera cam;

    /// <summary>
    /// Plane through the origin with its normal along z, so camera rays are intersected at z = 0.
    /// </summary>
    public Plane groundPlane = new Plane(Vector3.forward, 0);

    /// <summary>
    /// Returns false and leaves pos unchanged when Plane.Raycast finds no hit in front of the ray
    /// origin, for example when the ray runs parallel to the plane.
    /// </summary>
    private bool RaycastMouse(ref Vector3 pos)
    {
        Ray screenRay = cam.ScreenPointToRay(Input.mousePosition);

        float dist;
        if (groundPlane.Raycast(screenRay, out dist))
        {
            pos = screenRay.GetPoint(dist);
            return true;
        }

        return false;
    }
    #endregion

    #region public
    public Vector3 MouseDownPoint { get; private set; }
    public Vector3 LastDownPoint { get; private set; }
    public bool Valid { get; private set; }

    public float GetForceRatio(Vector3 dir)
    {
        // Example: with dragDistMax 4, a drag of length 2 gives 0.5, and a drag of length 6 gives
        // 1.
        return Mathf.Min(dir.magnitude / dragDistMax, 1.0f);
    }
    #endregion

    private void Update()
    {
        if (!OHM.UnityToolkit.UIUtils.IsInputOverUIButton(Input.mousePosition))
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A rejected press clears Valid, so the hold and release handling below is skipped
                // for this gesture.
                if (!gameController.CanShoot) Valid = false;
                else
                {
                    Valid = true;
                    Vector3 point = Vector3.zero;
                    // If this ray misses the plane, MouseDownPoint keeps the value from the
                    // previous gesture even though Valid is true.
                    if (RaycastMouse(ref point))
                    {
                        MouseDownPoint = point;
                    }
                }
            }
        }

        // Only the press is gated by the UI check, so holding or releasing over a button still
        // counts.
        if (Valid)
        {
            if (Input.GetMouseButton(0))
            {
                Vector3 point = Vector3.zero;
                if (RaycastMouse(ref point))
                {
                    LastDownPoint = point;
                }
            }

            if (Input.GetMouseButtonUp(0))
            {
                Vector3 point = Vector3.zero;
                if (RaycastMouse(ref point))
                {
                    // Points from the release point toward the press point, so the shot goes
                    // opposite the drag, like a slingshot.
                    Vector3 dir = (MouseDownPoint - point);

                    var dist = dir.magnitude;
                    // Drags shorter than dragDistMin fire nothing but still end the gesture.
                    if (dist >= dragDistMin)
                    {
                        var force = GetForceRatio(dir);
                        gameController.Shoot(dir, force);
                    }

                    // The gesture ends only when the release ray hits the plane; otherwise Valid
                    // stays true.
                    Valid = false;
                }
            }
        }
    }
}
