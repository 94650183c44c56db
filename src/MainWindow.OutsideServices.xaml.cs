/*
 * Carries session results, live lap figures and raw datagrams out of the app: the final
 * classification goes to a CSV file and to the racingHub server, a DispatcherTimer writes the
 * player's position and lap times for StreamLabs or as JSON, and each datagram is copied to up to
 * three UDP targets. CollectResults builds the rows read from the m_final* arrays, and both the
 * file save and the racingHub send use them. The file write, the background racingHub send, the
 * export and each UDP send sit in try blocks that log failures instead of passing them on.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;
using TeamTelemetry_F1_2022.Classes;

namespace TeamTelemetry_F1_2022
{
    // Outside services: results file, racingHub, StreamLabs/JSON export, UDP copies
    public partial class MainWindow
    {
        /// <summary>
        /// Its interval is re-read on every tick, so edits to streamLabsCycle apply without a
        /// restart.
        /// </summary>
        private static DispatcherTimer? streamLabsTimer;
        /// <summary>
        /// One forwarder per copy target, each used only by ForwardPacket.
        /// </summary>
        private static readonly UdpForwarder copyUDP1 = new UdpForwarder();
        private static readonly UdpForwarder copyUDP2 = new UdpForwarder();
        private static readonly UdpForwarder copyUDP2Fanalab = new UdpForwarder();

        #region Results
        // Final classification of the session that just ended
        private static List<ResultEntry> CollectResults()
        {
            var results = new List<ResultEntry>();
            // Scans all 22 car slots; a final position of 0 marks an unused slot, so the list
            // follows car index, not race position.
            for (int i = 0; i < 22; i++)
            {
                if (m_finalPosition[i] == 0) continue;
                // TotalTime shows "-" for a time of 0 or less; User falls back to an empty string
                // when no racingHub user is mapped to the slot.
                results.Add(new ResultEntry
                {
                    CarIndex = i,
                    Position = m_finalPosition[i],
                    Driver = driverName[m_driverIdAbr[i]],
                    Team = SessionResults.TeamName(m_teamId[i]),
                    BestLap = timeFormat(m_finalBestLapTime[i]),
                    TotalTime = m_finalTotalRaceTime[i] > 0 ? TimeSpan.FromSeconds(m_finalTotalRaceTime[i]).ToString(@"h\:mm\:ss\.fff") : "-",
                    PenaltiesTime = m_finalPenaltiesTime[i],
                    NumPenalties = m_finalNumPenalties[i],
                    Points = m_finalPoints[i],
                    Status = mResultStatus[m_resultStatus[i]],
                    User = racingHubUsers[i] ?? ""
                });
            }
            return results;
        }

        // Called by the receiver at the end of the player's session
        public static void SaveSessionResults()
        {
            // The two outputs are independent and each collects the classification itself; the
            // racingHub send is started without being awaited.
            if (pAutoSaveResult) SaveResultsFile();
            if (pRacingHub) SendRacingHubResultsLogged();
        }

        private static void SaveResultsFile()
        {
            List<ResultEntry> results = CollectResults();
            // With no classified car, no file is written.
            if (results.Count == 0) return;
            string track = mTrack[m_trackId];
            string session = mSession2[m_sessionType];
            try
            {
                // The name joins the time to the second, track and session, so saves made in
                // different seconds get different files.
                string file = SessionResults.Save(pathResultString, DateTime.Now.ToString("yyyyMMdd_HHmmss") + "_" + track + "_" + session + ".csv",
                    track + " - " + session + " - " + DateTime.Now.ToString(), results);
                SimpleDebugText(DateTime.Now.ToString() + ": Results saved: " + file);
            }
            catch (Exception ex)
            {
                SimpleDebugText(DateTime.Now.ToString() + ": Results not saved: " + ex.Message);
            }
        }

        // Sends the final classification with the slot->user mapping; returns the number of drivers sent
        public static async Task<int> SendRacingHubResults()
        {
            List<ResultEntry> results = CollectResults();
            // Returns 0 without contacting the server when no car is classified.
            if (results.Count == 0) return 0;
            await new RacingHubClient(racingHubUrl, racingHubKey).SendResultsAsync(new RacingHubResults
            {
                Track = mTrack[m_trackId],
                Session = mSession2[m_sessionType],
                Date = DateTime.Now.ToString("s"),
                Results = results
            });
            return results.Count;
        }

        /// <summary>
        /// An async void method has no caller to receive exceptions, so everything from the await
        /// is caught and logged here.
        /// </summary>
        private static async void SendRacingHubResultsLogged()
        {
            try
            {
                int count = await SendRacingHubResults();
                SimpleDebugText(DateTime.Now.ToString() + ": racingHub results sent (" + count + " drivers)");
            }
            catch (Exception ex)
            {
                SimpleDebugText(DateTime.Now.ToString() + ": racingHub results not sent: " + ex.Message);
            }
        }
        #endregion

        #region StreamLabs
        // Started once from the constructor; writes while pStreamLabs or pJsonExport
        public static void StartStreamLabs()
        {
            // Math.Max keeps the interval at 1 s or more; a cycle of 0 or a negative cycle becomes
            // 1 s.
            streamLabsTimer = new DispatcherTimer() { Interval = TimeSpan.FromSeconds(Math.Max(1, streamLabsCycle)) };
            streamLabsTimer.Tick += StreamLabsTimer_Tick;
            streamLabsTimer.Start();
        }

        private static void StreamLabsTimer_Tick(object? sender, EventArgs e)
        {
            TimeSpan cycle = TimeSpan.FromSeconds(Math.Max(1, streamLabsCycle));
            if (streamLabsTimer!.Interval != cycle) streamLabsTimer.Interval = cycle;
            // The timer keeps ticking while both exports are off, so turning one on later takes
            // effect on the next tick.
            if (!pStreamLabs && !pJsonExport) return;

            int player = m_playerCarIndex;
            int laps = data_lap[player];
            try
            {
                // laps + 1 is the lap in progress: with 3 completed laps it reports lap 4 and
                // takes the last lap time from data_lapTime[player, 3]; before the first completed
                // lap the last lap time is empty.
                StreamLabsExport.Write(pathStreamLabs, pStreamLabs, pJsonExport, m_carPosition[player], laps + 1,
                    laps > 0 ? timeFormat(data_lapTime[player, laps]) : "", timeFormat(temp_bestLap[player]));
            }
            catch (Exception ex)
            {
                SimpleDebugText(DateTime.Now.ToString() + ": StreamLabs export failed: " + ex.Message);
            }
        }
        #endregion

        #region UDP copies
        // Called by the receiver thread for every datagram, before decoding
        public static void ForwardPacket(byte[] data, int length)
        {
            // Returns before touching the socket when no copy is enabled.
            if (!pCopyUDP1 && !pCopyUDP2 && !pCopyUDP2Fanalab) return;
            int receivePort = ((System.Net.IPEndPoint)udpClient!.Client.LocalEndPoint!).Port;   // the port bound at start (udpPort may be edited since)
            if (pCopyUDP1) Forward(copyUDP1, data, length, copyUDPAdress1, copyUDPPort1, receivePort);
            if (pCopyUDP2) Forward(copyUDP2, data, length, copyUDPAdress2, copyUDPPort2, receivePort);
            if (pCopyUDP2Fanalab) Forward(copyUDP2Fanalab, data, length, copyUDPAdress2Fanalab, copyUDPPort2Fanalab, receivePort);
        }

        private static void Forward(UdpForwarder copy, byte[] data, int length, string address, int port, int receivePort)
        {
            try
            {
                copy.Send(data, length, address, port, receivePort);
            }
            catch (Exception ex)
            {
                // A failed copy is only written to the console, so one bad target leaves the other
                // copies and the receiver thread running.
                Console.WriteLine("UDP copy to " + address + ":" + port + " failed: " + ex.Message);
            }
        }
        #endregion
    }
}
