/*
 * Bad ball that ends the game and destroys its own ball when it is hit by a ball carrying an
 * unpowered MainBall. A powered main ball, or any other ball, hits it with no effect here.
 */
using UnityEngine;
using OHM.UnityToolkit;

public class TouchBadBall : SpecificBall, IBallHitListener
{
    public FX dieFx;

    private Ball ball;

    void Awake()
    {
        this.GetRequiredComponentInParent(ref ball);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void OnHit(Ball otherBall)
    {
        var main = otherBall.GetComponentInChildren<MainBall>();
        // Hits from balls without a MainBall child give a null main and are ignored.
        if (main && !main.IsPowered)
        {
            ball.CoreGame.GameOver(transform);

            Destroy(ball.gameObject);
        }
    }

    public int GetHitListenerPriority()
    {
        return 1;
    }
}
