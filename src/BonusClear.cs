using UnityEngine;
using OHM.UnityToolkit;

public class BonusClear : Bonus
{
    public FX clearFx;
    public float clearRadius = 1;
    /// <summary>
    /// Destroys every ball inside clearRadius except the white ball, then plays the clear effect.
    /// </summary>
    public override void DoBonus()
    {
        // Delete other balls
        Ball[] otherBalls = FindObjectsOfType<Ball>();
        foreach (Ball ball in otherBalls)
        {
            // Check the ball in radius
            float sqrDistance = (ball.transform.position - transform.position).sqrMagnitude;
            // Squared distances are compared, so a radius of 2 clears balls closer than sqrt(4).
            if (sqrDistance < clearRadius * clearRadius)
            {
                // White ball has its own destroy management
                if (ball.GetComponentInChildren<MainBall>() == null)
                {
                    // The ball is marked inactive first because Destroy only takes effect at the
                    // end of the frame.
                    ball.active = false;
                    Destroy(ball.gameObject);
                }
            }
        }

        // Once per bonus; the effect is parented two levels up.
        clearFx.PlayInstance(transform, transform.parent.parent);

    }
    void Start()
    {
    }
}
