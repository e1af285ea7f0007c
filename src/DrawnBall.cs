using System;

/// <summary>
/// One ball to spawn: its kind, its hit count and how many coins ride on it.
/// </summary>
[Serializable]
public class DrawnBall
{
    public DrawBallType type;
    public int score;
    public int coins;
}
