// Stand-in for Google Play Games real-time multiplayer: the player behind a participant (GooglePlayGames.BasicApi.Multiplayer).
namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Player
    {
        public Player(string displayName, string playerId)
        {
            DisplayName = displayName;
            PlayerId = playerId;
        }

        public string DisplayName { get; private set; }
        public string PlayerId { get; private set; }
    }
}
