// Stand-in for Google Play Games' PlayGamesPlatform (GooglePlayGames): the Social platform of a
// local player; achievements and leaderboards kept in memory, cloud state slots in a local file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static PlayGamesPlatform Instance { get; private set; }

        public static void Activate()
        {
            Instance = new PlayGamesPlatform();
            Social.Active = Instance;
        }

        PlayGamesLocalUser user = new PlayGamesLocalUser();
        Dictionary<string, long> scores = new Dictionary<string, long>();
        Dictionary<string, double> progress = new Dictionary<string, double>();
        Dictionary<string, int> steps = new Dictionary<string, int>();
        Dictionary<int, byte[]> seenState = new Dictionary<int, byte[]>();
        RealTimeClient realTime;

        public ILocalUser localUser { get { return user; } }
        public string lastShownUI { get; private set; }
        public InvitationReceivedDelegate InvitationDelegate { get; private set; }

        public RealTimeClient RealTime
        {
            get { return realTime ?? (realTime = new RealTimeClient()); }
        }

        public void RegisterInvitationDelegate(InvitationReceivedDelegate deleg)
        {
            InvitationDelegate = deleg;
            // A copy that listens for invitations is reachable through the relay from now on.
            RealTime.Connect();
        }

        /// <summary>
        /// Best scores live only in this object's memory, so unlike the service they are gone after
        /// the next Activate or a restart.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (user.authenticated)
            {
                long best;
                if (!scores.TryGetValue(board, out best) || score > best) scores[board] = score;
            }
            callback?.Invoke(user.authenticated);
        }

        public void ReportProgress(string id, double value, Action<bool> callback)
        {
            if (user.authenticated)
            {
                double old;
                if (!progress.TryGetValue(id, out old) || value > old) progress[id] = value;
            }
            callback?.Invoke(user.authenticated);
        }

        public void IncrementAchievement(string id, int count, Action<bool> callback)
        {
            if (user.authenticated)
            {
                int old;
                steps.TryGetValue(id, out old);
                steps[id] = old + count;
            }
            callback?.Invoke(user.authenticated);
        }

        /// <summary>
        /// Unlike the library, which opens its own leaderboard screen, this only logs a sorted text
        /// list and keeps it in lastShownUI.
        /// </summary>
        public void ShowLeaderboardUI()
        {
            Show("Leaderboards", scores.Select(s => s.Key + ": " + s.Value));
        }

        public void ShowAchievementsUI()
        {
            Show("Achievements", progress.Select(p => p.Key + ": " + p.Value + "%")
                .Concat(steps.Select(s => s.Key + ": " + s.Value + " steps")));
        }

        void Show(string title, IEnumerable<string> lines)
        {
            lastShownUI = string.Join("\n", new[] { title }.Concat(lines.OrderBy(l => l, StringComparer.Ordinal)));
            Debug.Log(lastShownUI);
        }

        public void LoadState(int slot, OnStateLoadedListener listener)
        {
            byte[] data = null;
            if (user.authenticated) ReadSlots().TryGetValue(SlotKey(slot), out data);
            if (data != null) seenState[slot] = data;
            listener.OnStateLoaded(data != null, slot, data);
        }

        public void UpdateState(int slot, byte[] data, OnStateLoadedListener listener)
        {
            if (!user.authenticated)
            {
                listener.OnStateSaved(false, slot);
                return;
            }
            Dictionary<string, byte[]> slots = ReadSlots();
            byte[] server, seen;
            seenState.TryGetValue(slot, out seen);
            if (slots.TryGetValue(SlotKey(slot), out server) && (seen == null || !server.SequenceEqual(seen)))
                data = listener.OnStateConflict(slot, data, server);
            slots[SlotKey(slot)] = data;
            WriteSlots(slots);
            seenState[slot] = data;
            listener.OnStateSaved(true, slot);
        }

        // Slots belong to the signed-in player: "<player id>/<slot>".
        string SlotKey(int slot) { return user.id + "/" + slot; }

        static string StateFile
        {
            get { return Environment.GetEnvironmentVariable("GPG_STATE_FILE") ?? "CloudState.bin"; }
        }

        static Dictionary<string, byte[]> ReadSlots()
        {
            var slots = new Dictionary<string, byte[]>();
            if (!File.Exists(StateFile)) return slots;
            using (var reader = new BinaryReader(File.OpenRead(StateFile)))
                for (int n = reader.ReadInt32(); n > 0; n--)
                    slots[reader.ReadString()] = reader.ReadBytes(reader.ReadInt32());
            return slots;
        }

        static void WriteSlots(Dictionary<string, byte[]> slots)
        {
            // Written beside the file and moved over it, so another copy of the game never reads half a file.
            string temp = StateFile + "." + Environment.ProcessId;
            using (var writer = new BinaryWriter(File.Create(temp)))
            {
                writer.Write(slots.Count);
                foreach (var slot in slots)
                {
                    writer.Write(slot.Key);
                    writer.Write(slot.Value.Length);
                    writer.Write(slot.Value);
                }
            }
            File.Move(temp, StateFile, true);
        }
    }
}
