using OHM.UnityToolkit;
using UnityEngine;

/// <summary>
/// Scores the configured units just before its ball is destroyed, and stores the list the scorer
/// returns back into score.
/// </summary>
public class DestroyScorer : MonoBehaviour, IBallDestroyedListener
{

    public CoreGameTUList score;


    private Ball ball;

    private void Awake()
    {
        ComponentsUtils.GetRequiredComponentInParent<Ball>(this, out ball);
    }

    public void OnPreDestroyed(Ball ball)
    {
        score = ball.CoreGame.Scorer.DoScore(score, transform);
    }

    public void OnDestroyed(Ball ball)
    {
    }

    public int GetBallDestroyedListenerPriority()
    {
        // Priority 10, where the colour and bonus listeners in these files return 0.
        return 10;
    }

}
