/*
 * Counts the turns that end for its ball, and once the count reaches explosionTurnCount it ends
 * the game and destroys the ball. Counting stops once the ball's hit-count destroyer reports it as
 * pre-destroyed. Decrement lowers the count but never below zero.
 */
using UnityEngine;
using OHM.UnityToolkit;

public class TimedBadBall : MonoBehaviour, IEndTurnListener
{
    [SerializeField]
    public int explosionTurnCount;

    private Ball ball;

    public int TurnCount { get; private set; }

    void Awake()
    {
        this.GetRequiredComponentInParent(ref ball);

        TurnCount = 0;
    }

    public void Decrement()
    {
        TurnCount = Mathf.Max(0, TurnCount - 1);
    }

    public void OnEndTurn()
    {
        var destr = ball.GetComponentInChildren<BallHitCountDestroyer>();
        if (destr && destr.PreDestroyed) return;

        TurnCount++;

        // Example: with explosionTurnCount 3, the third counted end of turn triggers game over;
        // with 0, the first one does.
        if (TurnCount >= explosionTurnCount)
        {
            ball.CoreGame.GameOver(transform);

            Destroy(ball.gameObject);
        }
    }

    public int GetEndTurnListenerPriority()
    {
        return 100;
    }
}
