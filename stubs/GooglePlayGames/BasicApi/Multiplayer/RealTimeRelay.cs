// Stand-in for Google Play Games real-time multiplayer: the service that makes the rooms, here a
// relay on loopback between the copies of the game on this machine (GooglePlayGames.BasicApi.Multiplayer).
// A frame is a 4-byte big-endian length, then a tab-separated text header, '\n', and the raw message body.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    class RealTimeRelay
    {
        class Conn { public Stream stream; public string id, name; public Room room; public string token; }

        class Room
        {
            public bool quick, connected;
            public uint min, variant;
            public List<Conn> members = new List<Conn>();
            public Dictionary<string, Conn> invited = new Dictionary<string, Conn>();
        }

        static readonly object gate = new object();
        static List<Conn> conns = new List<Conn>();
        static List<Room> rooms = new List<Room>();
        static int invitations;

        // Starts the relay in this process unless another copy already listens on the port.
        public static void TryStart(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            try { listener.Start(); } catch (SocketException) { return; }
            Background(() => { while (true) { TcpClient client = listener.AcceptTcpClient(); Background(() => Serve(client)); } });
        }

        public static void Background(ThreadStart run)
        {
            new Thread(run) { IsBackground = true }.Start();
        }

        static void Serve(TcpClient client)
        {
            client.NoDelay = true;
            Conn me = new Conn { stream = client.GetStream() };
            try
            {
                while (true)
                {
                    string[] f;
                    byte[] body = Read(me.stream, out f);
                    lock (gate) Handle(me, f, body);
                }
            }
            catch (Exception) { }
            // A dropped copy leaves its room and declines what it was invited to.
            lock (gate)
            {
                Leave(me);
                conns.Remove(me);
                foreach (Room r in rooms.Where(r => r.invited.ContainsValue(me)).ToList())
                {
                    foreach (string inv in r.invited.Where(i => i.Value == me).Select(i => i.Key).ToList()) r.invited.Remove(inv);
                    Check(r);
                }
            }
            client.Close();
        }

        static void Handle(Conn me, string[] f, byte[] body)
        {
            Room r;
            switch (f[0])
            {
                case "HELLO":
                    // The same player signing in again replaces the older connection.
                    foreach (Conn old in conns.Where(c => c.id == f[1])) old.stream.Close();
                    me.id = f[1];
                    me.name = f[2];
                    conns.Add(me);
                    break;
                case "QUICK":
                    Leave(me);
                    r = rooms.FirstOrDefault(x => x.quick && !x.connected && x.variant == uint.Parse(f[4]));
                    if (r == null) rooms.Add(r = new Room { quick = true, min = uint.Parse(f[2]), variant = uint.Parse(f[4]) });
                    Join(me, r, f[1]);
                    if (r.members.Count > r.min) Connect(r);
                    break;
                // Unlike the library's invitation screen, where the player picks whom to invite,
                // this relay invites free signed-in copies on its own, with no choice shown.
                case "INVITE":
                    Leave(me);
                    rooms.Add(r = new Room { min = uint.Parse(f[2]), variant = uint.Parse(f[4]) });
                    Join(me, r, f[1]);
                    // Invites the other signed-in copies that are in no room, up to the most opponents.
                    foreach (Conn c in conns.Where(c => c != me && c.room == null).Take(int.Parse(f[3])))
                    {
                        string inv = "inv" + (++invitations);
                        r.invited[inv] = c;
                        Send(c, null, "INVITATION", inv, f[4], me.id, me.name);
                    }
                    Check(r);
                    break;
                case "ACCEPT":
                    r = rooms.FirstOrDefault(x => x.invited.ContainsKey(f[2]) && x.invited[f[2]] == me);
                    if (r == null) { Send(me, null, "ROOM", f[1]); break; }
                    Leave(me);
                    r.invited.Remove(f[2]);
                    Join(me, r, f[1]);
                    Check(r);
                    break;
                case "DECLINE":
                    r = rooms.FirstOrDefault(x => x.invited.ContainsKey(f[1]) && x.invited[f[1]] == me);
                    if (r == null) break;
                    r.invited.Remove(f[1]);
                    Check(r);
                    break;
                // The reliable flag is only passed on as text: every message goes over the same
                // TCP stream, so unlike the library, unreliable messages are never lost or
                // reordered here.
                case "SEND":
                    if (me.room == null || !me.room.connected) break;
                    foreach (Conn m in me.room.members.Where(m => m != me)) Send(m, body, "MSG", m.token, f[1], me.id);
                    break;
                case "LEAVE":
                    Leave(me);
                    break;
            }
        }

        static void Join(Conn me, Room r, string token)
        {
            me.room = r;
            me.token = token;
            r.members.Add(me);
        }

        static void Leave(Conn me)
        {
            Room r = me.room;
            if (r == null) return;
            me.room = null;
            r.members.Remove(me);
            if (r.members.Count == 0) rooms.Remove(r);
            else if (r.connected) foreach (Conn m in r.members) Send(m, null, "GONE", m.token, me.id);
            else Check(r);
        }

        // An invitation room is set up once every invited copy has answered.
        static void Check(Room r)
        {
            if (r.quick || r.connected || r.invited.Count > 0 || !rooms.Contains(r)) return;
            if (r.members.Count > Math.Max(r.min, 1)) { Connect(r); return; }
            foreach (Conn m in r.members) { m.room = null; Send(m, null, "ROOM", m.token); }
            rooms.Remove(r);
        }

        static void Connect(Room r)
        {
            r.connected = true;
            List<string> list = new List<string>();
            foreach (Conn m in r.members.OrderBy(m => m.id, StringComparer.Ordinal)) { list.Add(m.id); list.Add(m.name); }
            foreach (Conn m in r.members) Send(m, null, new[] { "ROOM", m.token }.Concat(list).ToArray());
        }

        static void Send(Conn c, byte[] body, params string[] f)
        {
            try { Write(c.stream, body, f); } catch (Exception) { }
        }

        public static void Write(Stream stream, byte[] body, params string[] f)
        {
            byte[] head = Encoding.UTF8.GetBytes(string.Join("\t", f) + "\n");
            int length = head.Length + (body == null ? 0 : body.Length);
            byte[] frame = new byte[4 + length];
            frame[0] = (byte)(length >> 24); frame[1] = (byte)(length >> 16); frame[2] = (byte)(length >> 8); frame[3] = (byte)length;
            head.CopyTo(frame, 4);
            if (body != null) body.CopyTo(frame, 4 + head.Length);
            stream.Write(frame, 0, frame.Length);
        }

        public static byte[] Read(Stream stream, out string[] f)
        {
            byte[] size = new byte[4];
            stream.ReadExactly(size, 0, 4);
            byte[] frame = new byte[(size[0] << 24) | (size[1] << 16) | (size[2] << 8) | size[3]];
            stream.ReadExactly(frame, 0, frame.Length);
            int end = Array.IndexOf(frame, (byte)'\n');
            f = Encoding.UTF8.GetString(frame, 0, end).Split('\t');
            return frame.Skip(end + 1).ToArray();
        }
    }
}
