/*
 * After its ball hits another ball or a wall, it pulls that ball every frame toward the nearest
 * other ball that has no MainBall child. Once active is set, nothing in this class clears it. Each
 * frame it scans every Ball in the scene.
 */
using UnityEngine;

public class MutualAttractor : MonoBehaviour, IBallHitListener, IBallHitWallListener
{
    public float force;

    public bool active;
    private Ball thisBall;

    public void OnHit(Ball otherBall)
    {
        active = true;
    }

    public void OnHitWall(Wall wall)
    {
        active = true;
    }

    private void Start()
    {
        // The Ball in the parents supplies the Rigidbody2D that Update pushes.
        thisBall = GetComponentInParent<Ball>();
    }

    private void Update()
    {
        if (!active) return;

        Ball nearestBall = null;
        float nearestDist = float.MaxValue;

        var others = FindObjectsOfType<Ball>();
        foreach (var other in others)
        {
            if (other != thisBall)
            {
                // Balls carrying the main ball are never chosen as targets.
                if (!other.GetComponentInChildren<MainBall>())
                {
                    Vector3 dirToOther = other.transform.position - transform.position;
                    // Squared distance ranks candidates in the same order as real distance while
                    // avoiding a square root.
                    float otherSqrMag = dirToOther.sqrMagnitude;


                    if (nearestBall == null)
                    {
                        nearestBall = other;
                        nearestDist = otherSqrMag;
                    }
                    else if (otherSqrMag < nearestDist)
                    {
                        nearestBall = other;
                        nearestDist = otherSqrMag;
                    }
                }
            }
        }

        if (nearestBall != null)
        {
            var dirToOther = nearestBall.transform.position - transform.position;
            // The pull has a constant magnitude whatever the distance, and it is added again on
            // every frame the component is active.
            thisBall.GetComponent<Rigidbody2D>().AddForce(dirToOther.normalized * force);
        }
    }

    public int GetHitListenerPriority()
    {
        return 0;
    }
}
