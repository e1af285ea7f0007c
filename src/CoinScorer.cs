/*
 * Awards a score when the white ball hits the ball carrying this coin, then removes the coin.
 * Before scoring, the first score entry's count is set to the ball's remaining hits.
 */
using UnityEngine;
using UnityEngine.UI;
using OHM.UnityToolkit;

public class CoinScorer : MonoBehaviour, IBallHitListener
{

    public CoreGameTUList score;
    public FX scoreFx;

    private Ball ball;

    private void Awake()
    {
        ComponentsUtils.GetRequiredComponentInParent<Ball>(this, out ball);
    }

    public void OnHit(Ball otherBall)
    {
        if (otherBall.GetComponentInChildren<MainBall>())
        {
            BallHitCountDestroyer ballHitCountDestroyer = ball.GetComponentInChildren<BallHitCountDestroyer>();
            // This overwrites the first entry, so the list needs at least one entry; a ball with 4
            // hits left scores 4 of that entry's type.
            score.content[0].count = ballHitCountDestroyer.hitCountRemain;
            ball.CoreGame.Scorer.DoScore(score, transform);
            if (scoreFx != null)
            {
                scoreFx.PlayInstance(ball.transform, ball.transform.parent);
            }
            // Only the coin object is destroyed; the ball stays.
            Destroy(gameObject);
        }
    }

    public int GetHitListenerPriority()
    {
        return 0;
    }
}
