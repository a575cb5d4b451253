// Stand-in for Google Play Games real-time multiplayer: the player behind a participant (GooglePlayGames.BasicApi.Multiplayer).
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Player
    {
        public Player(string displayName)
        {
            DisplayName = displayName;
        }

        public string DisplayName { get; private set; }
    }
}
