using UnityEngine;

public class Vortex : MonoBehaviour
{
    /// <summary>
    /// When a Ball with no MainBall child enters the trigger, destroys that object and the vortex
    /// itself, so each vortex removes a single ball.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.GetComponent<Ball>() && !collision.GetComponentInChildren<MainBall>())
        {
            Destroy(collision.gameObject);
            Destroy(gameObject);
        }
    }
}
