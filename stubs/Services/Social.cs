// Stands in for the platform sign-in and leaderboard service (Unity's Social API).
// The local user signs in at once, and a shown leaderboard is printed to standard output.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public class LocalUser
    {
        public bool authenticated { get; private set; }

        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            callback(true);
        }
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static readonly LocalUser localUser = new LocalUser();

        public static void ShowLeaderboardUI(string leaderboardId)
        {
            Console.WriteLine("Leaderboard shown: " + leaderboardId);
        }
    }
}
