using UnityEngine;

/// <summary>
/// Root of the shared ball prefab, holding its body and collider. An inactive ball neither hits nor
/// is hit.
/// </summary>
public class Ball : MonoBehaviour
{
    private const float minSpeed = 0.05f;

    public bool active = true;

    private Rigidbody2D body;

    public CoreGameController CoreGame { get; private set; }

    private Rigidbody2D Body
    {
        get
        {
            if (body == null)
            {
                body = GetComponent<Rigidbody2D>();
            }
            return body;
        }
    }

    public void Setup(CoreGameController coreGame)
    {
        CoreGame = coreGame;
    }

    public bool IsMoving()
    {
        return Body.velocity.magnitude > minSpeed;
    }

    public void Stop()
    {
        Body.velocity = Vector2.zero;
    }
}
