using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using TeamTelemetry_F1_2022.Classes;

namespace TeamTelemetry_F1_2022
{
    public partial class MainWindow
    {
        //Team server: users, friend best, hall of fame, online database, multiplayer names
        public static List<int> userIds = new List<int>();
        public static string multiSessionId = "";    //session ID chosen in Preferences (saved in pathMultiplayerSessionID)
        private static DispatcherTimer? onlineTimer;
        private static double[]? friendBest;
        private static int friendBestTrack = -1;
        private static DateTime friendBestTime = DateTime.MinValue;
        private static bool friendBestBusy = false;

        public static List<int> GetUserList()
        {
            return new TeamServer(connString).GetUserList();
        }

        public static void checkUserStatus()
        {
            if (!new TeamServer(connString).CheckUserStatus(ttId, teamtelemetry_version))
                SimpleDebugText(DateTime.Now.ToString() + ": User status not recorded for ID " + ttId);
        }

        //Friends' best lap at a track (lap, s1, s2, s3 in s) or null. Read in the background at most once a minute,
        //so the live view's timer never waits for the server.
        public static double[]? GetFriendBest(int trackId)
        {
            if (pOffline || string.IsNullOrWhiteSpace(friendIds)) return null;
            if (trackId != friendBestTrack)
            {
                friendBest = null;
                friendBestTrack = trackId;
                friendBestTime = DateTime.MinValue;
            }
            if (!friendBestBusy && DateTime.Now - friendBestTime > TimeSpan.FromSeconds(60))
            {
                friendBestBusy = true;
                friendBestTime = DateTime.Now;
                string cs = connString, ids = friendIds;
                Task.Run(() =>
                {
                    double[]? best = new TeamServer(cs).FriendBest(trackId, ids);
                    if (trackId == friendBestTrack) friendBest = best;
                    friendBestBusy = false;
                });
            }
            return friendBest;
        }

        //Session end: the player's best lap of the session into the hall of fame
        public static void UploadHallOfFame()
        {
            if (pHallUpload) UploadPlayerBests(true);
        }

        //The player's bests of the current session (nothing before the first timed lap)
        private static void UploadPlayerBests(bool hallOfFame)
        {
            if (pOffline || ttId <= 0) return;
            int p = m_playerCarIndex;
            double lap = temp_bestLap[p];
            if (lap <= 0) return;
            int id = ttId, track = m_trackId;
            ulong sessionUID = m_sessionUID;
            double s1 = temp_bestS1R[p], s2 = temp_bestS2R[p], s3 = temp_bestS3R[p];
            string cs = connString;
            Task.Run(() =>
            {
                bool ok = new TeamServer(cs).UploadLap(id, sessionUID, track, Math.Round(lap, 3), Math.Round(s1, 3), Math.Round(s2, 3), Math.Round(s3, 3), hallOfFame);
                Console.WriteLine((hallOfFame ? "Hall of fame" : "Online database") + " upload: " + (ok ? "done" : "failed"));
            });
        }

        //New session: the names saved on the server under the chosen session ID into the 22 slots
        public static void FetchMultiplayerNames()
        {
            if (!pFetchAutomatic || pOffline) return;
            string sessionId = multiSessionId;
            if (sessionId == "" && File.Exists(pathMultiplayerSessionID))
            {
                sessionId = File.ReadAllLines(pathMultiplayerSessionID).Select(l => l.Trim()).LastOrDefault(l => l != "") ?? "";
            }
            if (sessionId == "") return;
            string cs = connString;
            Task.Run(() =>
            {
                bool found = new TeamServer(cs).FetchNames(sessionId, multiNames, multiNamesLong);
                Console.WriteLine("Multiplayer names for session ID " + sessionId + (found ? " fetched." : " not found."));
            });
        }

        //Online database: the player's bests every onlineFrequence seconds while pOnlineDatabase. Called again when the frequence changes.
        public static void StartOnlineUpload()
        {
            if (onlineTimer == null)
            {
                onlineTimer = new DispatcherTimer();
                onlineTimer.Tick += (s, e) => { if (pOnlineDatabase) UploadPlayerBests(false); };
            }
            onlineTimer.Interval = TimeSpan.FromSeconds(Math.Max(1, onlineFrequence));
            onlineTimer.Start();
        }
    }
}
