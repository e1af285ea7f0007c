/*
 * Draws the aiming guides during a valid drag. An aim ray starts at the edge of the white ball,
 * points opposite the drag and is scaled by the force ratio. A touch marker and a short reference
 * line sit at the press point and point back along the drag. Everything is hidden when there is no
 * valid gesture or shooting is not allowed. Both rays are hidden under dragDistMin, the same
 * threshold InputController uses before it shoots.
 */
using UnityEngine;

public class InputView : MonoBehaviour
{
    [SerializeField]
    private InputController inputController;

    [SerializeField]
    private CoreGameController coreGameController;

    [Space]
    public LineRenderer ray;
    public Gradient rayColorDefault;
    public Gradient rayColorPower;
    public float rayLenghtMax;
    public Transform touchRef;
    public LineRenderer rayRef;
    public float refRadius;
    public float rayRefLenght;

    public void Update()
    {
        if (!inputController.Valid || !coreGameController.CanShoot)
        {
            touchRef.gameObject.SetActive(false);
            rayRef.gameObject.SetActive(false);
            ray.enabled = false;
            return;
        }

        var start = inputController.MouseDownPoint;
        var end = inputController.LastDownPoint;

        touchRef.transform.position = start;

        // Same direction rule as the shot in InputController, but it uses the last held point
        // instead of a release point.
        var dir = (start - end);

        var dist = dir.magnitude;
        // On this early return touchRef keeps whatever visibility it already had; only its
        // position was updated.
        if (dist < inputController.dragDistMin)
        {
            ray.enabled = false;
            rayRef.gameObject.SetActive(false);
            return;
        }
        else
        {
            ray.enabled = true;
        }

        ray.colorGradient = coreGameController.WhiteBall.GetComponentInChildren<MainBall>().IsPowered ? rayColorPower : rayColorDefault;

        var normDir = dir.normalized;
        // Offsetting by refRadius makes the line start outside the ball rather than at its centre.
        var rayStart = coreGameController.WhiteBall.transform.position + (normDir * refRadius);
        // Example: a force ratio of 0.5 with rayLenghtMax 3 gives a ray of length 1.5.
        var rayDir = normDir * inputController.GetForceRatio(dir) * rayLenghtMax;
        UpdateRay(ray, rayStart, rayDir);

        var refStart = touchRef.transform.position - (normDir * refRadius);
        // The negative length points the reference line back along the drag, starting just behind
        // the touch marker.
        var refDir = normDir * -rayRefLenght;
        UpdateRay(rayRef, refStart, refDir);

        touchRef.gameObject.SetActive(true);
        rayRef.gameObject.SetActive(true);
    }

    private void UpdateRay(LineRenderer ray, Vector3 origin, Vector3 len)
    {
        ray.SetPositions(new Vector3[2] { origin, origin + len });
    }
}
