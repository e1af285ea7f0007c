/*
 * Base for special balls whose effect runs once the ball is destroyed: subclasses supply DoBonus,
 * and the count and pre-destroy callbacks are ignored.
 */
using UnityEngine;

public abstract class Bonus : SpecificBall, IBallDestroyedListener, IBallHitCountListener
{

    public abstract void DoBonus();

    public void OnCountChange(Ball ball, BallHitCountDestroyer hitCountDestroyer)
    {
        // Do nothing
    }

    public void OnDestroyed(Ball ball)
    {
        DoBonus();
    }

    public void OnPreDestroyed(Ball ball)
    {
        // Do nothing
    }

    public int GetBallDestroyedListenerPriority()
    {
        return 0;
    }
}
