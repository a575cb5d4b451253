// Stand-in for Google Play Games real-time multiplayer: a participant of a room (GooglePlayGames.BasicApi.Multiplayer).
using System;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Participant : IComparable<Participant>
    {
        public enum ParticipantStatus { Joined, ConnectionEstablished }

        /// <summary>
        /// The connectedToRoom argument is ignored in this stub, unlike the library, whose
        /// Participant exposes it as IsConnectedToRoom.
        /// </summary>
        public Participant(string participantId, string displayName, ParticipantStatus status, Player player, bool connectedToRoom)
        {
            ParticipantId = participantId;
            DisplayName = displayName;
            Status = status;
            Player = player;
        }

        public string ParticipantId { get; private set; }
        public string DisplayName { get; private set; }
        public ParticipantStatus Status { get; private set; }
        public Player Player { get; private set; }

        public int CompareTo(Participant other)
        {
            return string.CompareOrdinal(ParticipantId, other.ParticipantId);
        }
    }
}
