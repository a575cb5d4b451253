// Stand-in for Google Play Games' local user (GooglePlayGames): sign-in always succeeds with a
// local player named by the GPG_PLAYER_NAME setting (default "Player").
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public string userName { get; private set; } = string.Empty;
        public string id { get; private set; } = string.Empty;

        public void Authenticate(Action<bool> callback)
        {
            userName = Environment.GetEnvironmentVariable("GPG_PLAYER_NAME") ?? "Player";
            id = "p_" + userName;
            authenticated = true;
            callback?.Invoke(true);
        }
    }
}
