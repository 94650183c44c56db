using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Media;
using System.Windows.Threading;
using TeamTelemetry_F1_2022.Classes;

namespace TeamTelemetry_F1_2022
{
    // Live views: joins the live state of the receiver to the tab window, the statistics window,
    // the race timing table and the vehicle status window
    public partial class MainWindow
    {
        #region UI state
        public static bool pTab = false;                // tab window shown
        public static bool pStats = false;              // statistics window shown
        public static int statsDriverIdx = 0;           // car index of the statistics window
        public static int drvIndex = 0;                 // car index picked in a timing list
        public static int displayTabCycle = 0;          // tab of the tab window: 0 statistics .. 8 race preparation
        public static bool triggerRaceTable = false;    // redraw windowRaceTimingTable.LstNamesTemp
        public static bool triggerTabTable = false;     // redraw windowTab.lstNames_temp
        public static int rivalPlayerIndex = 1;         // car index of the rival
        public static bool pLiveTimingDelta = false;    // timing column 7: false gap to the leader, true interval to the car ahead
        public static bool pWarningsFilter = false;     // true: warnings stay out of the radio log
        public static double pRaceControlEpmMin = 10000, pRaceControlEpmMax = 12000;   // rpm, scale 0..13000
        public static double pRaceControlAppMin = 30, pRaceControlAppMax = 70;         // throttle %, scale 0..100
        public static int tyreThres1 = 50;              // tyre wear warning (%)
        public static int tyreThresTabWindow = 50;
        public static ObservableCollection<RaceStats> raceStats = new ObservableCollection<RaceStats>();
        #endregion

        private static DispatcherTimer? liveViewTimer;
        private static bool triggerBestTable = false;
        private static int lastDisplayedTab = -1;
        private static string lastForecast = "";
        private static string historicKey = "";
        private static DateTime historicTime = DateTime.MinValue;
        private static double[]? historicBest;          // lap, s1, s2, s3 (s) of the player at this track
        private static long lastSamplePackets = -1;
        private static readonly Queue<double[]> vehicleSamples = new Queue<double[]>();   // FL, FR, RL, RR surface, power, engine temp
        private const int VehicleSampleCount = 120;     // seconds shown in the vehicle charts
        private static int lastTyreWarningLap = -1;
        // F1 22 team ids 0..9
        internal static readonly string[] liveTeamColors = { "#00D2BE", "#DC0000", "#0600EF", "#005AFF", "#006F62", "#0090FF", "#2B4562", "#FFFFFF", "#FF8700", "#900000" };
        private static readonly BrushConverter brushConverter = new BrushConverter();

        // Started once from the MainWindow constructor
        public static void StartLiveViews()
        {
            if (liveViewTimer != null) return;
            liveViewTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            liveViewTimer.Tick += LiveViewsTick;
            liveViewTimer.Start();
        }

        #region Hooks of the receiver
        // A car completed a lap; its per-lap arrays are written
        public static void LiveLapCompleted(int carIdx)
        {
            triggerTabTable = true;
            triggerRaceTable = true;
            triggerBestTable = true;
            if (pStats) windowTab.UpdateStats(statsDriverIdx);

            // tyre wear warning of the player, once a lap
            int p = m_playerCarIndex;
            if (carIdx == p && data_lap[p] != lastTyreWarningLap)
            {
                double maxWear = Math.Max(Math.Max(m_tyresWear[p, 0], m_tyresWear[p, 1]), Math.Max(m_tyresWear[p, 2], m_tyresWear[p, 3]));
                if (maxWear > tyreThresTabWindow)
                {
                    lastTyreWarningLap = data_lap[p];
                    RadioMessage("Tyre wear above " + tyreThresTabWindow + " %: FL " + m_tyresWear[p, 2].ToString("0") + " FR " + m_tyresWear[p, 3].ToString("0") +
                        " RL " + m_tyresWear[p, 0].ToString("0") + " RR " + m_tyresWear[p, 1].ToString("0"));
                }
            }
        }

        // Event packet of the game: into the radio log (speed traps only feed the top speeds)
        public static void LiveGameEvent(string eventCode, string text)
        {
            triggerTabTable = true;
            triggerRaceTable = true;
            if (eventCode == "SPTP") return;
            // penalty type "Warning" (the receiver's text starts with the type)
            if (pWarningsFilter && eventCode == "PENA" && text.StartsWith("Warning")) return;
            RadioMessage(text);
        }

        // Wheel buttons (BUTN event): tab cycle and rival selection
        public static void LiveButtons(uint buttonStatus)
        {
            if ((buttonStatus & tabCycleButton) != 0)
            {
                int next = displayTabCycle;
                for (int i = 0; i < 9; i++)
                {
                    next = (next + 1) % 9;
                    if (TabInCycle(next)) break;
                }
                displayTabCycle = next;
                windowTab.tab_info.SelectedIndex = next;
            }
            int n = m_num_cars_calc;
            if (n > 0 && ((buttonStatus & rivalNextButton) != 0 || (buttonStatus & rivalPrevButton) != 0))
            {
                if ((buttonStatus & rivalNextButton) != 0) rivalPlayerIndex = (rivalPlayerIndex + 1) % n;
                else rivalPlayerIndex = (rivalPlayerIndex - 1 + n) % n;
                // the combo's position is the car index; its SelectionChanged sets the same value
                if (rivalPlayerIndex < windowTab.cmd_RivalSelection.Items.Count) windowTab.cmd_RivalSelection.SelectedIndex = rivalPlayerIndex;
            }
        }
        #endregion

        // statistics 0, track 1, best 2, timing 3, vehicle 4, rival 5 as chosen in the Preferences (pChk_tabW_*); the other tabs have no box
        private static bool TabInCycle(int tab)
        {
            switch (tab)
            {
                case 0: return pTabW_statistics;
                case 1: return pTabW_track;
                case 2: return pTabW_Q;
                case 3: return pTabW_Race;
                case 4: return pTabW_Vehicle;
                case 5: return pTabW_Rival;
                default: return false;
            }
        }

        private static void RadioMessage(string text)
        {
            var log = windowTab.lb_radioMsg;
            log.Items.Add(DateTime.Now.ToLongTimeString() + ": " + text);
            if (windowTab.tab_info.SelectedIndex == 0)
            {
                log.SelectedIndex = log.Items.Count - 1;
                log.ScrollIntoView(log.SelectedItem);
            }
        }

        private static void LiveViewsTick(object? sender, EventArgs e)
        {
            try
            {
                SampleVehicle();
                if (windowRaceTimingTable.IsVisible && triggerRaceTable)
                {
                    triggerRaceTable = false;
                    windowRaceTimingTable.LstNamesTemp.ItemsSource = TimingRows();
                }
                if (!pTab || !windowTab.IsVisible) return;

                // a tab just shown is drawn at once
                if (displayTabCycle != lastDisplayedTab)
                {
                    lastDisplayedTab = displayTabCycle;
                    triggerTabTable = true;
                    triggerBestTable = true;
                    lastForecast = "";
                }
                switch (displayTabCycle)
                {
                    case 0: windowTab.UpdateTab(); break;
                    case 2: UpdateBestTab(); break;
                    case 3: UpdateTimingTab(); break;
                    case 4: UpdateVehicleCharts(); break;
                    case 7: windowTab.UpdateTabCareer(); break;
                    case 8:
                        string forecast = ForecastText();
                        if (forecast != lastForecast)
                        {
                            lastForecast = forecast;
                            windowTab.UpdateRacePrep();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Live views: " + ex.Message);
                SimpleDebugText(DateTime.Now.ToString() + ": Live views can't be updated. Reason: " + ex.Message);
            }
        }

        #region best (2)
        private static void UpdateBestTab()
        {
            TabWindow w = windowTab;
            int p = m_playerCarIndex;
            w.lb_bestLapTime.Content = timeFormat(temp_FastestLapTime);
            w.lb_bestLapTimeDriver.Content = temp_FastestLapTime > 0 ? driverName[m_driverIdAbr[m_bestLap_DriverID]] : "";
            w.lb_S1_VeryBest.Content = timeFormatS(temp_verybestS1R);
            w.lb_S1_VeryBestDriver.Content = temp_verybestS1R > 0 ? driverName[m_driverIdAbr[m_bestS1_DriverID]] : "";
            w.lb_S2_VeryBest.Content = timeFormatS(temp_verybestS2R);
            w.lb_S2_VeryBestDriver.Content = temp_verybestS2R > 0 ? driverName[m_driverIdAbr[m_bestS2_DriverID]] : "";
            w.lb_S3_VeryBest.Content = timeFormatS(temp_verybestS3R);
            w.lb_S3_VeryBestDriver.Content = temp_verybestS3R > 0 ? driverName[m_driverIdAbr[m_bestS3_DriverID]] : "";

            // the player's session bests and their distance to the session bests
            w.lb_PersonalBest.Content = temp_bestLap[p] > 0 ? "Personal best" : "";
            w.lb_YourBestLapTime.Content = timeFormat(temp_bestLap[p]);
            w.lb_PersonalTimeDiff.Content = Delta(temp_bestLap[p], temp_FastestLapTime);
            w.lb_S1_YourVeryBest.Content = timeFormatS(temp_bestS1R[p]);
            w.lb_S2_YourVeryBest.Content = timeFormatS(temp_bestS2R[p]);
            w.lb_S3_YourVeryBest.Content = timeFormatS(temp_bestS3R[p]);
            w.lb_S1_YourVeryBestDiff.Content = Delta(temp_bestS1R[p], temp_verybestS1R);
            w.lb_S2_YourVeryBestDiff.Content = Delta(temp_bestS2R[p], temp_verybestS2R);
            w.lb_S3_YourVeryBestDiff.Content = Delta(temp_bestS3R[p], temp_verybestS3R);

            // historic best of the player at this track (local database), read at most once a minute
            if (pDatabase)
            {
                string key = m_trackId + "/" + m_era;
                if (key != historicKey || DateTime.Now - historicTime > TimeSpan.FromSeconds(60))
                {
                    historicKey = key;
                    historicTime = DateTime.Now;
                    historicBest = HistoricBest();
                }
            }
            else historicBest = null;
            w.lb_HYourBestLapTime.Content = historicBest != null ? timeFormat(historicBest[0]) : "";
            w.lb_S1_HYourVeryBest.Content = historicBest != null ? timeFormatS(historicBest[1]) : "";
            w.lb_S2_HYourVeryBest.Content = historicBest != null ? timeFormatS(historicBest[2]) : "";
            w.lb_S3_HYourVeryBest.Content = historicBest != null ? timeFormatS(historicBest[3]) : "";

            // friends' best at this track from the team server
            double[]? friend = m_trackId < 0 ? null : GetFriendBest(m_trackId);
            w.lb_FriendBestLapTime.Content = friend != null ? timeFormat(friend[0]) : "";
            w.lb_S1_FriendVeryBest.Content = friend != null ? timeFormatS(friend[1]) : "";
            w.lb_S2_FriendVeryBest.Content = friend != null ? timeFormatS(friend[2]) : "";
            w.lb_S3_FriendVeryBest.Content = friend != null ? timeFormatS(friend[3]) : "";
            w.lb_FriendBest.Content = friend != null ? "Friends' best" : "";

            if (triggerBestTable)
            {
                triggerBestTable = false;
                var rows = new List<BestLapTimingsClass>();
                for (int pos = 1; pos <= m_num_cars_calc; pos++)
                {
                    int car = m_Platz[pos];
                    if (car < 0) continue;
                    rows.Add(new BestLapTimingsClass
                    {
                        DriverPos = pos,
                        DriverName = driverName[m_driverIdAbr[car]],
                        BestLap = timeFormat(temp_bestLap[car]),
                        S1 = timeFormatS(temp_bestS1R[car]),
                        S2 = timeFormatS(temp_bestS2R[car]),
                        S3 = timeFormatS(temp_bestS3R[car]),
                        Diff = Delta(temp_bestLap[car], temp_FastestLapTime),
                    });
                }
                w.lst_BestLapTimings.ItemsSource = rows;
            }
        }

        // delta of two times, empty while one of them is missing
        private static string Delta(double time, double reference)
        {
            return time > 0 && reference > 0 ? timeFormatDeltaW1(time - reference) : "";
        }

        // best lap and best sectors of the Career rows at this track and formula, null without rows
        private static double[]? HistoricBest()
        {
            try
            {
                Datenbank_Laden();
                using var cmd = sqlite_conn.CreateCommand();
                cmd.CommandText = @"SELECT MIN(NULLIF(BestLapTime, 0)), MIN(NULLIF(BestSector1, 0)), MIN(NULLIF(BestSector2, 0)), MIN(NULLIF(BestSector3, 0)) FROM Career WHERE Track = @track AND FormulaType = @formulaType;";
                cmd.Parameters.AddWithValue("@track", mTrack[m_trackId]);
                cmd.Parameters.AddWithValue("@formulaType", (int)m_era);
                using var reader = cmd.ExecuteReader();
                if (!reader.Read() || reader.IsDBNull(0)) return null;
                double[] best = new double[4];
                for (int i = 0; i < 4; i++) best[i] = reader.IsDBNull(i) ? 0 : reader.GetDouble(i);
                return best;
            }
            catch (Exception ex)
            {
                SimpleDebugText(DateTime.Now.ToString() + ": Best tab / can't read history data. Reason: " + ex.Message);
                return null;
            }
        }
        #endregion

        #region timing (3)
        private static void UpdateTimingTab()
        {
            windowTab.lb_m_sessionTimeLeft.Content = "Time remaining: " + TimeSpan.FromSeconds(Math.Max(m_sessionTimeLeft, 0)).ToString(@"h\:mm\:ss");
            if (!triggerTabTable) return;
            triggerTabTable = false;
            windowTab.lstNames_temp.ItemsSource = TimingRows();
        }

        // one row per race position (DriverPos = position, m_Platz gives the car)
        private static List<RaceData> TimingRows()
        {
            var rows = new List<RaceData>();
            int p = m_playerCarIndex;
            for (int pos = 1; pos <= m_num_cars_calc; pos++)
            {
                int car = m_Platz[pos];
                if (car < 0) continue;
                int lap = data_lap[car];
                Brush color = m_teamId[car] < liveTeamColors.Length ? (Brush)brushConverter.ConvertFromString(liveTeamColors[m_teamId[car]])! : Brushes.White;
                // own colour of the Preferences for the player and the team mate
                if ((car == p && pTakeColor) || (car != p && m_teamId[car] == m_teamId[p] && pTakeColorTeammate))
                    color = (Brush)brushConverter.ConvertFromString(teamColor)!;
                rows.Add(new RaceData
                {
                    DriverPos = pos,
                    DriverName = driverName[m_driverIdAbr[car]],
                    Lap = m_currentLapNum[car],
                    S1 = timeFormatS(data_s1[car, lap]),
                    S2 = timeFormatS(data_s2[car, lap]),
                    S3 = timeFormatS(data_s3[car, lap]),
                    LastLap = timeFormat(data_lapTime[car, lap]),
                    Gap = TimingGap.Text(live, pos, pLiveTimingDelta, mResultStatus, timeFormatDeltaW1),
                    BestLap = timeFormat(temp_bestLap[car]),
                    Tyre = m_visualTyreCompound[car] < mTyreImg.Length ? mTyreImg[m_visualTyreCompound[car]] : "",
                    Pits = m_numPitStops[car],
                    Penalties = m_penalties[car] > 0 ? m_penalties[car] + " s" : "",
                    TeamColor = color,
                });
            }
            return rows;
        }

        #endregion

        #region vehicle (4)
        // one sample a second of the player's tyre temperatures, power and engine temperature
        private static void SampleVehicle()
        {
            if (packetsReceived == lastSamplePackets) return;
            lastSamplePackets = packetsReceived;
            int p = m_playerCarIndex;
            // F1 22 wheel order RL, RR, FL, FR -> FL, FR, RL, RR
            vehicleSamples.Enqueue(new double[] { m_tyresSurfaceTemperature[p, 2], m_tyresSurfaceTemperature[p, 3], m_tyresSurfaceTemperature[p, 0], m_tyresSurfaceTemperature[p, 1], m_enginePower, m_engineTemperature[p] });
            while (vehicleSamples.Count > VehicleSampleCount) vehicleSamples.Dequeue();
        }

        private static void UpdateVehicleCharts()
        {
            TabWindow w = windowTab;
            int p = m_playerCarIndex;
            int last = data_lap[p];

            // fuel used per lap from the fuel in the tank at each lap end
            IList fuel = w.SeriesCollectionFuel[0].Values;
            fuel.Clear();
            for (int i = 2; i <= last; i++) fuel.Add((double)(data_fuel[p, i - 1] - data_fuel[p, i]));

            // tyre wear at each lap end of the current stint, in the series of its compound
            for (int k = 0; k < w.SeriesCollectionTyreWear.Count; k++) w.SeriesCollectionTyreWear[k].Values.Clear();
            if (last > 0)
            {
                int compound = LiveTelemetry.CompoundSeries(data_tyres[p, last]);
                int first = last;
                while (first > 1 && data_tyres[p, first - 1] == data_tyres[p, last] && data_tyresWear[p, first - 1] <= data_tyresWear[p, first]) first--;
                if (compound >= 0)
                    for (int i = first; i <= last; i++) w.SeriesCollectionTyreWear[compound].Values.Add((double)data_tyresWear[p, i]);
            }

            // the last two minutes of tyre temperatures, power and engine temperature
            for (int k = 0; k < 4; k++) w.SeriesCollectionTyreTemp[k].Values.Clear();
            w.SeriesCollectionEnginePower[0].Values.Clear();
            w.SeriesCollectionEngineTemp[0].Values.Clear();
            foreach (double[] s in vehicleSamples)
            {
                for (int k = 0; k < 4; k++) w.SeriesCollectionTyreTemp[k].Values.Add(s[k]);
                w.SeriesCollectionEnginePower[0].Values.Add(s[4]);
                w.SeriesCollectionEngineTemp[0].Values.Add(s[5]);
            }
            w.myChartFuel.Update(false, false);
            w.myChartTyreWear.Update(false, false);
            w.myChartTyreTemp.Update(false, false);
            w.myChartEnginePower.Update(false, false);
            w.myChartEngineTemp.Update(false, false);
            UpdateTyreTemperatures(w, p);
        }

        // tyre temperatures of the vehicle tab
        private static void UpdateTyreTemperatures(TabWindow w, int p)
        {
            // surface (0..3) and inner (4..7) temperatures, FL, FR, RL, RR
            int[] wheel = { 2, 3, 0, 1 };
            string[] names = { "FL", "FR", "RL", "RR" };
            System.Windows.Controls.Label[] labels = { w.lb_temp0, w.lb_temp1, w.lb_temp2, w.lb_temp3, w.lb_temp4, w.lb_temp5, w.lb_temp6, w.lb_temp7 };
            for (int k = 0; k < 4; k++)
            {
                labels[k].Content = "Surface " + names[k] + ": " + m_tyresSurfaceTemperature[p, wheel[k]] + " °C";
                labels[k + 4].Content = "Inner " + names[k] + ": " + m_tyresInnerTemperature[p, wheel[k]] + " °C";
            }
        }
        #endregion

        // the forecast as text, to see when a new one arrives
        private static string ForecastText()
        {
            var text = new System.Text.StringBuilder(weatherAvailable ? "1" : "0");
            foreach (var s in m_weatherForecastSample)
                text.Append(';').Append(s.m_sessionType).Append(',').Append(s.m_timeOffset).Append(',').Append(s.m_weather).Append(',')
                    .Append(s.m_trackTemperature).Append(',').Append(s.m_airTemperature).Append(',').Append(s.m_rainPercentage);
            return text.ToString();
        }
    }
}
