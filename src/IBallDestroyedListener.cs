/// <summary>
/// Told when its ball's hit count reaches zero, then when the ball is destroyed. Lower priorities
/// run first.
/// </summary>
public interface IBallDestroyedListener
{
    void OnPreDestroyed(Ball ball);
    void OnDestroyed(Ball ball);
    int GetBallDestroyedListenerPriority();
}
