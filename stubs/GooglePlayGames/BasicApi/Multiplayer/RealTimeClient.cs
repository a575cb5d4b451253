// Stand-in for Google Play Games real-time multiplayer: the client of the rooms (GooglePlayGames.BasicApi.Multiplayer).
// Talks to the relay (RealTimeRelay) on 127.0.0.1:GPG_RELAY_PORT (default 47800); callbacks are queued by the
// network thread and raised by Pump(), which a hidden pump object calls every frame for the game's own client.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class RealTimeClient
    {
        string id, name;
        readonly bool engine;
        Stream stream;
        ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        int tokens, token;
        RealTimeMultiplayerListener listener;
        bool connected;
        List<Participant> participants = new List<Participant>();

        // Invitations go to this; by default to the delegate registered with PlayGamesPlatform.
        public Action<Invitation> OnInvitation;

        // The game's client: the signed-in player of PlayGamesPlatform, pumped on the frame loop.
        public RealTimeClient()
        {
            engine = true;
            OnInvitation = invitation =>
            {
                InvitationReceivedDelegate deleg = PlayGamesPlatform.Instance.InvitationDelegate;
                if (deleg != null) deleg(invitation, false);
            };
        }

        // Another copy without the engine: its owner calls Pump().
        public RealTimeClient(string participantId, string displayName)
        {
            id = participantId;
            name = displayName;
        }

        string Id { get { return engine ? PlayGamesPlatform.Instance.localUser.id : id; } }
        string Name { get { return engine ? PlayGamesPlatform.Instance.localUser.userName : name; } }

        // Signs this copy in with the relay (starting the relay if no copy runs it) so it can be invited.
        public void Connect()
        {
            if (stream != null) return;
            if (engine) RealTimePump.Ensure(this);
            int port;
            if (!int.TryParse(Environment.GetEnvironmentVariable("GPG_RELAY_PORT"), out port)) port = 47800;
            RealTimeRelay.TryStart(port);
            TcpClient tcp = new TcpClient { NoDelay = true };
            tcp.Connect(IPAddress.Loopback, port);
            Stream s = stream = tcp.GetStream();
            RealTimeRelay.Write(s, null, "HELLO", Id, Name);
            RealTimeRelay.Background(() =>
            {
                try
                {
                    while (true)
                    {
                        string[] f;
                        byte[] body = RealTimeRelay.Read(s, out f);
                        queue.Enqueue(() => Handle(f, body));
                    }
                }
                catch (Exception) { }
                queue.Enqueue(() => { if (stream == s) Dropped(); });
            });
        }

        // Drops the connection: the relay takes it as leaving the room and declining open invitations.
        public void Close()
        {
            if (stream != null) Dropped();
        }

        // Raises the queued callbacks on the caller's thread; returns how many.
        public int Pump()
        {
            int n = 0;
            Action action;
            while (queue.TryDequeue(out action)) { action(); n++; }
            return n;
        }

        public void CreateQuickGame(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
        {
            NewRoom(listener, "QUICK", minOpponents, maxOpponents, variant);
        }

        public void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
        {
            NewRoom(listener, "INVITE", minOpponents, maxOpponents, variant);
        }

        public void AcceptInvitation(string invitationId, RealTimeMultiplayerListener listener)
        {
            NewRoom(listener, "ACCEPT", invitationId);
        }

        public void DeclineInvitation(string invitationId)
        {
            Send(null, "DECLINE", invitationId);
        }

        public void SendMessageToAll(bool reliable, byte[] data)
        {
            if (connected) Send(data, "SEND", reliable.ToString());
        }

        public void LeaveRoom()
        {
            if (token == 0) return;
            Send(null, "LEAVE");
            LeftRoom(false);
        }

        public bool IsRoomConnected()
        {
            return connected;
        }

        public Participant GetSelf()
        {
            return new Participant(Id, Name, connected ? Participant.ParticipantStatus.ConnectionEstablished : Participant.ParticipantStatus.Joined, new Player(Name), connected);
        }

        public List<Participant> GetConnectedParticipants()
        {
            return new List<Participant>(participants);
        }

        void NewRoom(RealTimeMultiplayerListener listener, params object[] request)
        {
            LeaveRoom();
            Connect();
            token = ++tokens;
            this.listener = listener;
            List<string> f = request.Select(o => o.ToString()).ToList();
            f.Insert(1, token.ToString());
            Send(null, f.ToArray());
        }

        void Send(byte[] body, params string[] f)
        {
            Connect();
            try { RealTimeRelay.Write(stream, body, f); } catch (Exception) { Dropped(); }
        }

        // Forgets the room at once; on the next Pump the listener hears OnLeftRoom, or, for a room still
        // being set up, nothing when this copy left it and OnRoomConnected(false) when the relay was lost.
        void LeftRoom(bool lost)
        {
            RealTimeMultiplayerListener left = listener;
            bool was = connected;
            token = 0;
            listener = null;
            connected = false;
            participants.Clear();
            if (was) queue.Enqueue(() => left.OnLeftRoom());
            else if (lost) queue.Enqueue(() => left.OnRoomConnected(false));
        }

        void Dropped()
        {
            stream.Close();
            stream = null;
            if (token != 0) LeftRoom(true);
        }

        void Handle(string[] f, byte[] body)
        {
            if (f[0] == "INVITATION")
            {
                Participant inviter = new Participant(f[3], f[4], Participant.ParticipantStatus.Joined, new Player(f[4]), true);
                if (OnInvitation != null) OnInvitation(new Invitation(f[1], inviter));
                return;
            }
            // Frames of a room this copy has left are dropped.
            if (f[1] != token.ToString()) return;
            RealTimeMultiplayerListener l = listener;
            switch (f[0])
            {
                case "ROOM":
                    if (f.Length == 2)
                    {
                        token = 0;
                        listener = null;
                        l.OnRoomConnected(false);
                        break;
                    }
                    for (int i = 2; i < f.Length; i += 2)
                        participants.Add(new Participant(f[i], f[i + 1], Participant.ParticipantStatus.ConnectionEstablished, new Player(f[i + 1]), true));
                    l.OnPeersConnected(participants.Select(p => p.ParticipantId).Where(p => p != Id).ToArray());
                    connected = true;
                    l.OnRoomConnected(true);
                    break;
                case "MSG":
                    l.OnRealTimeMessageReceived(f[2] == true.ToString(), f[3], body);
                    break;
                case "GONE":
                    participants.RemoveAll(p => p.ParticipantId == f[2]);
                    l.OnPeersDisconnected(new[] { f[2] });
                    break;
            }
        }
    }

    // Hidden object kept across scene loads that raises the game client's callbacks on the frame loop.
    class RealTimePump : MonoBehaviour
    {
        static RealTimePump current;
        static RealTimeClient client;

        public static void Ensure(RealTimeClient owner)
        {
            // One game a process: the client of a new platform (a restart) drops the last one's connection.
            if (client != null && client != owner) client.Close();
            client = owner;
            if (current != null) return;
            GameObject go = new GameObject("RealTimePump");
            DontDestroyOnLoad(go);
            current = go.AddComponent<RealTimePump>();
        }

        void Update()
        {
            client.Pump();
        }

        void OnDestroy()
        {
            if (current == this) current = null;
        }
    }
}
