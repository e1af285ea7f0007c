using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Counts down the hits a ball can take and destroys the ball at zero, telling its hit count and
/// destroyed listeners on the way.
/// </summary>
public class BallHitCountDestroyer : MonoBehaviour, IBallHitListener
{
    public static bool immediateDestroy;
    public static float delayDestroy = 0.3f;
    /// <summary>
    /// Balls that reached zero in the current turn; CoreGameController resets it each turn.
    /// </summary>
    public static int destroySFXCount;

    public int hitCountRemain;

    public bool PreDestroyed { get; private set; }

    private Ball ball;
    private float destroyRemainTime = -1;

    private Ball Ball
    {
        get
        {
            if (ball == null)
            {
                ball = GetComponentInParent<Ball>();
            }
            return ball;
        }
    }

    public void SetHitCount(int count)
    {
        hitCountRemain = count;
        TextMeshPro text = Ball.GetComponentInChildren<TextMeshPro>();
        if (text != null)
        {
            text.text = hitCountRemain.ToString();
        }
    }

    public void OnHit(Ball otherBall)
    {
        if (PreDestroyed)
        {
            return;
        }
        SetHitCount(hitCountRemain - 1);
        foreach (IBallHitCountListener listener in Ball.GetComponentsInChildren<IBallHitCountListener>())
        {
            listener.OnCountChange(Ball, this);
        }
        if (hitCountRemain <= 0)
        {
            PreDestroyed = true;
            destroySFXCount++;
            foreach (IBallDestroyedListener listener in GetDestroyedListeners())
            {
                listener.OnPreDestroyed(Ball);
            }
            if (immediateDestroy)
            {
                DestroyBall();
            }
            else
            {
                destroyRemainTime = Mathf.Max(0f, delayDestroy);
            }
        }
    }

    /// <summary>
    /// Runs after the ball's other hit listeners, so a coin still sees the count before the hit.
    /// </summary>
    public int GetHitListenerPriority()
    {
        return -1;
    }

    /// <summary>
    /// Counts down in scaled time, so a pause holds the destroy back.
    /// </summary>
    private void Update()
    {
        if (destroyRemainTime >= 0)
        {
            destroyRemainTime -= Time.deltaTime;
            if (destroyRemainTime <= 0)
            {
                DestroyBall();
            }
        }
    }

    private void DestroyBall()
    {
        destroyRemainTime = -1;
        foreach (IBallDestroyedListener listener in GetDestroyedListeners())
        {
            listener.OnDestroyed(Ball);
        }
        Destroy(Ball.gameObject);
    }

    private List<IBallDestroyedListener> GetDestroyedListeners()
    {
        List<IBallDestroyedListener> listeners = new List<IBallDestroyedListener>(Ball.GetComponentsInChildren<IBallDestroyedListener>());
        listeners.Sort((IBallDestroyedListener l1, IBallDestroyedListener l2) => l1.GetBallDestroyedListenerPriority().CompareTo(l2.GetBallDestroyedListenerPriority()));
        return listeners;
    }
}
