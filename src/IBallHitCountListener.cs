/// <summary>
/// Told each time its ball's remaining hit count changes.
/// </summary>
public interface IBallHitCountListener
{
    void OnCountChange(Ball ball, BallHitCountDestroyer hitCountDestroyer);
}
