using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Sits on the ball root and hands its collisions to the listeners in the ball: a hit on another
/// active ball to the IBallHitListeners by descending priority, a wall hit to the
/// IBallHitWallListeners.
/// </summary>
public class BallHitHandler : MonoBehaviour
{
    /// <summary>
    /// Ball hits in the current turn, counted by each ball hit; CoreGameController resets it each
    /// turn.
    /// </summary>
    public static int turnHitCount;

    private Ball ball;

    private void Awake()
    {
        ball = GetComponent<Ball>();
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (!ball.active)
        {
            return;
        }
        Ball other = collision.gameObject.GetComponent<Ball>();
        if (other != null)
        {
            if (!other.active)
            {
                return;
            }
            turnHitCount++;
            List<IBallHitListener> listeners = new List<IBallHitListener>(GetComponentsInChildren<IBallHitListener>());
            listeners.Sort((IBallHitListener l1, IBallHitListener l2) => l2.GetHitListenerPriority().CompareTo(l1.GetHitListenerPriority()));
            foreach (IBallHitListener listener in listeners)
            {
                listener.OnHit(other);
            }
            return;
        }

        Wall wall = collision.gameObject.GetComponent<Wall>();
        if (wall != null)
        {
            foreach (IBallHitWallListener listener in GetComponentsInChildren<IBallHitWallListener>())
            {
                listener.OnHitWall(wall);
            }
        }
    }
}
