/// <summary>
/// Told when its ball hits another active ball. Higher priorities run first.
/// </summary>
public interface IBallHitListener
{
    void OnHit(Ball otherBall);
    int GetHitListenerPriority();
}
