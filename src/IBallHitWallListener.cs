/// <summary>
/// Told when its ball hits a wall.
/// </summary>
public interface IBallHitWallListener
{
    void OnHitWall(Wall wall);
}
