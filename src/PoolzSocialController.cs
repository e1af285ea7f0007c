using System;
using UnityEngine;

/// <summary>
/// Signs the player in to the platform's social service and shows its leaderboards.
/// </summary>
public class PoolzSocialController : MonoBehaviour
{
    public bool IsAuthenticated
    {
        get
        {
            return Social.localUser.authenticated;
        }
    }

    public void Authenticate(Action<bool> onResult)
    {
        Social.localUser.Authenticate(onResult);
    }

    public void ShowLeaderboard(string leaderboardId)
    {
        Social.ShowLeaderboardUI(leaderboardId);
    }
}

/// <summary>
/// Ids of the game's leaderboards.
/// </summary>
public static class PoolzLeaderboards
{
    public const string DEFAULT = "leaderboard_default";
}
