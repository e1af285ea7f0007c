/// <summary>
/// Kind of ball a spawner draws.
/// </summary>
public enum DrawBallType
{
    WHITE,
    GOOD,
    BAD
}
