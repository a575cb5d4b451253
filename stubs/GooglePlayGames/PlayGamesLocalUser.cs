// Stand-in for Google Play Games' local user (GooglePlayGames): sign-in succeeds with a
// local player named by the GPG_PLAYER_NAME setting (default "Player"), unless a test lets the
// player cancel it.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }
        public string userName { get; private set; } = string.Empty;
        public string id { get; private set; } = string.Empty;

        // Only a test sets this: the player cancels the sign-in dialog.
        public static bool signInCanceledForTests;

        public void Authenticate(Action<bool> callback)
        {
            if (signInCanceledForTests)
            {
                callback?.Invoke(false);
                return;
            }
            userName = Environment.GetEnvironmentVariable("GPG_PLAYER_NAME") ?? "Player";
            id = "p_" + userName;
            authenticated = true;
            callback?.Invoke(true);
        }
    }
}
