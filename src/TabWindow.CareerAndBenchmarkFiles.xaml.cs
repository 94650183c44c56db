/*
 * Loads career session rows from the SQLite connection that MainWindow holds into a bound list,
 * six chart series and a set of summary labels, and parses two benchmark CSV logs into per-column
 * arrays. It also resamples lap-distance samples into one value per whole metre and unpacks gzip
 * files next to their source. Combo box handlers keep each telemetry scenario selection in a field
 * and redraw the matching diagram, and the setup comment is copied between this window, MainWindow
 * and the vehicle status window. Shared state lives in MainWindow's static connection, command and
 * reader, the static distance field, and the benchmark arrays and counters.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using MySqlConnector;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using Newtonsoft.Json;
using System.Security.Principal;

namespace TeamTelemetry_F1_2022
{
    public partial class TabWindow : Window
    {
        /// <summary>
        /// Resamples the first laengeMessung samples of mR onto an array indexed by whole metres of
        /// lap distance, filling gaps by straight-line interpolation, and sets the static distance
        /// field to the last sample's truncated lap distance.
        /// </summary>
        public static double[] PrepareOptimizer(double[] mR, double[] mR_lapDistance, int laengeMessung)
        {
            //Fills the double[] with measures based on lap distance
            distance = 0;

            // Slots are indexed by metre, not by sample number, so a metre that no sample reaches
            // keeps its default 0.
            double[] xValues = new double[mR.Length + 1];

            // With zero or negative laengeMessung the loop is skipped, the all-zero array is
            // returned and distance stays 0.
            if (laengeMessung > 0)
            {
                // Each step compares a sample with the one before it, so index 0 is only written
                // when it is the start of a gap.
                for (int i = 1; i < laengeMessung; i++)
                {
                    // Both distances are truncated to whole metres before subtracting, so 10.9 m
                    // and 11.1 m give a step of 1.
                    int aktuell_abstand = (int)mR_lapDistance[i] - (int)mR_lapDistance[i - 1];

                    int stelle_anfang = 0;
                    int stelle_ende = 0;

                    //Wenn eine Stelle in der Messung fehlt
                    if (aktuell_abstand > 1)
                    {
                        // For a gap, both ends get their real sample values before the metres
                        // between them are filled.
                        stelle_anfang = (int)mR_lapDistance[i - 1];
                        stelle_ende = (int)mR_lapDistance[i];

                        xValues[stelle_anfang] = mR[i - 1];
                        xValues[stelle_ende] = mR[i];

                        // Slope per metre from the untruncated distances; with values 100 at 10.0
                        // m and 106 at 13.0 m it is 2, so metres 11 and 12 get 102 and 104.
                        double ydiff = (mR[i] - mR[i - 1]) / (mR_lapDistance[i] - mR_lapDistance[i - 1]);
                        int weitermachen = 1;
                        // weitermachen counts metres past the start, so the fill is start value
                        // plus slope times offset.
                        for (int k = stelle_anfang + 1; k < stelle_ende; k++)
                        {
                            xValues[k] = xValues[stelle_anfang] + weitermachen * ydiff;
                            weitermachen++;
                        }
                    }
                    else if (aktuell_abstand != 0)
                    {
                        // A step of exactly one metre, or a drop in distance, writes the sample at
                        // its own metre; a step of 0 writes nothing, so the first sample landing
                        // in a metre is kept.
                        xValues[(int)mR_lapDistance[i]] = mR[i];
                    }
                }

                // distance is static and shared, so it reflects the most recent call.
                distance = (int)mR_lapDistance[laengeMessung - 1]; //Update track length in meters
                Console.WriteLine("Samples: {0} / Distance: {1} m", laengeMessung, distance);
            }

            // Holds mR.Length + 1 slots.
            return xValues;
        }

        /// <summary>
        /// Runs commandText on the local SQLite connection, rebuilds the career history list and
        /// six chart series from the rows, and writes totals and averages to the stats labels. The
        /// six SeriesCollectionCareerHistory entries must already exist, because indexes 0 to 5 are
        /// cleared and filled.
        /// </summary>
        public void CareerDatabaseLoad(String commandText)
        {
            // Stored before anything else, so it holds the text even when the query later fails.
            lastSQLCommand = commandText;

            //10.11.22, stats implemented
            int numPoleAll = 0;
            double avgQualifyingPos = 0;
            int sumQualifyingPos = 0;
            int numQualifying = 0;
            int numQ3Achieved = 0;

            int numWins = 0;
            int sumRacePos = 0;
            int numRaces = 0;
            double avgRacePos = 0;
            int numPodiums = 0;
            // Rows can only lower this, so with no race rows the label shows 22.
            int bestRacePos = 22;

            int numRetirements = 0;
            int numDNFs = 0;
            int numDQ = 0;

            int numFastestLap = 0;
            int sumPenaltyTime = 0;
            int sumLapsDriven = 0;
            double leadershipLengthDistance = 0;
            int leadershipLaps = 0;
            int sumOvertakes = 0;

            // Stays 0 unless some row has a positive reaction time, so the label then reads 0.00
            // s.
            double avgStartReaction = 0;
            double totalStartReactionSum = 0;
            int totalStartReactionCount = 0;

            int sumPoints = 0;

            try
            {
                // When the database is disabled nothing is queried, but the labels below are still
                // written with their zero starting values.
                if (MainWindow.pDatabase == true)
                {
                    //Reopen database if connection closed
                    try
                    {
                        // A failed reopen is only logged; the command below then runs on the
                        // connection as it is, and any error from that goes to the outer catch.
                        if (MainWindow.sqlite_conn.State != System.Data.ConnectionState.Open)
                        {
                            MainWindow.Datenbank_Laden();
                            MainWindow.SimpleDebugText(DateTime.Now.ToString() + ": Local Database reopened!");
                        }
                    }
                    catch (Exception ex)
                    {
                        MainWindow.SimpleDebugText(DateTime.Now.ToString() + ": Can't open local database (Reason: " + ex.Message + ").");
                    }

                    //SQL
                    MainWindow.sqlite_cmd = MainWindow.sqlite_conn.CreateCommand();
                    MainWindow.sqlite_cmd.CommandText = commandText;

                    Console.WriteLine(MainWindow.sqlite_cmd.CommandText);

                    // The command is run twice: ExecuteNonQuery first, then ExecuteReader, whose
                    // rows feed the loop below.
                    MainWindow.sqlite_cmd.ExecuteNonQuery();
                    MainWindow.sqlite_datareader = MainWindow.sqlite_cmd.ExecuteReader();

                    Console.WriteLine("Database Career contains {0} fields.", MainWindow.sqlite_datareader.FieldCount);
                    MainWindow.DebugText(DateTime.Now.ToString() + string.Format("Database Career contains {0} fields.", MainWindow.sqlite_datareader.FieldCount));

                    // The list is bound to a fresh collection and then emptied, so it starts empty
                    // and each row added later appears through the ObservableCollection's change
                    // notifications.
                    careerHistoryData = new ObservableCollection<CareerHistory>()
                    {
                        new CareerHistory() { Track = "Melbourne" }
                    };
                    LstCareerHistory.ItemsSource = careerHistoryData;
                    careerHistoryData.Clear();

                    // Old points are removed so the series hold only the rows of this query.
                    if (SeriesCollectionCareerHistory[0].Values.Count > 0)
                        SeriesCollectionCareerHistory[0].Values.Clear();

                    if (SeriesCollectionCareerHistory[1].Values.Count > 0)
                        SeriesCollectionCareerHistory[1].Values.Clear();

                    if (SeriesCollectionCareerHistory[2].Values.Count > 0)
                        SeriesCollectionCareerHistory[2].Values.Clear();

                    if (SeriesCollectionCareerHistory[3].Values.Count > 0)
                        SeriesCollectionCareerHistory[3].Values.Clear();

                    if (SeriesCollectionCareerHistory[4].Values.Count > 0)
                        SeriesCollectionCareerHistory[4].Values.Clear();

                    if (SeriesCollectionCareerHistory[5].Values.Count > 0)
                        SeriesCollectionCareerHistory[5].Values.Clear();

                    // Columns are read by ordinal, so the query's result must keep this column
                    // order; columns 38 and 53 must also stay valid indexes into mSessionEra and
                    // mSession2's neighbours as used below.
                    while (MainWindow.sqlite_datareader.Read())
                    {
                        // The Date column is parsed as an integer and becomes the row Id, while
                        // column 1 is formatted through convertDatum for display.
                        long val = long.Parse(MainWindow.sqlite_datareader["Date"].ToString());
                        String date = MainWindow.convertDatum(MainWindow.sqlite_datareader.GetString(1));
                        long seasonId = MainWindow.sqlite_datareader.GetInt64(2);
                        long weekendId = MainWindow.sqlite_datareader.GetInt64(3);
                        long sessionId = MainWindow.sqlite_datareader.GetInt64(4);
                        int sessionType = MainWindow.sqlite_datareader.GetInt16(5);
                        int sessionEra = MainWindow.sqlite_datareader.GetInt16(38);
                        String trackName = MainWindow.sqlite_datareader.GetString(6);
                        Double driverBestLapTime = MainWindow.sqlite_datareader.GetDouble(10);
                        string driverCar = MainWindow.sqlite_datareader.GetString(26);
                        int driverRacePosition = MainWindow.sqlite_datareader.GetInt16(27);

                        // Pole means first place in a session of type 7, 8 or 9.
                        if (driverRacePosition == 1)
                        {
                            if (sessionType == 7 || sessionType == 8 || sessionType == 9)
                            {
                                numPoleAll++;
                            }
                        }

                        // The running average is recomputed for each such row; positions 3 and 6
                        // after two rows give 4.5.
                        if (sessionType == 7 || sessionType == 8 || sessionType == 9)
                        {
                            numQualifying++;
                            sumQualifyingPos = sumQualifyingPos + driverRacePosition;

                            avgQualifyingPos = (double)sumQualifyingPos / (double)numQualifying;
                        }
                        if (sessionType == 7)
                        {
                            numQ3Achieved++; //Q3 achieved
                        }

                        string driverQualifyingPosition = "x";
                        // Grid position is only read for session types 10 and up; other rows show
                        // "x".
                        if (sessionType >= 10)
                        {
                            driverQualifyingPosition = MainWindow.sqlite_datareader.GetInt16(28).ToString();
                        }

                        string driverStatus = MainWindow.sqlite_datareader.GetString(36);
                        double trackTemp = MainWindow.sqlite_datareader.GetDouble(15);
                        double airTemp = MainWindow.sqlite_datareader.GetDouble(16);
                        double tyreWearFrontLeft = MainWindow.sqlite_datareader.GetDouble(17);
                        double tyreWearFrontRight = MainWindow.sqlite_datareader.GetDouble(18);
                        double tyreWearRearLeft = MainWindow.sqlite_datareader.GetDouble(19);
                        double tyreWearRearRight = MainWindow.sqlite_datareader.GetDouble(20);
                        double tyreWearSoftAvrg = MainWindow.sqlite_datareader.GetDouble(21);
                        double tyreWearMediumAvrg = MainWindow.sqlite_datareader.GetDouble(22);
                        double tyreWearHardAvrg = MainWindow.sqlite_datareader.GetDouble(23);
                        double driverFuel = MainWindow.sqlite_datareader.GetDouble(25);
                        double driverFastestLap = MainWindow.sqlite_datareader.GetDouble(29);

                        // Counted only when the stored fastest lap equals the driver's best lap
                        // exactly, as doubles.
                        if (sessionType >= 10 && driverFastestLap == driverBestLapTime)
                        {
                            numFastestLap++;
                        }
                        int driverLaps = MainWindow.sqlite_datareader.GetInt16(31);
                        sumLapsDriven = sumLapsDriven + driverLaps;
                        int driverNumPenalty = MainWindow.sqlite_datareader.GetInt16(32);
                        int driverPenaltyTime = MainWindow.sqlite_datareader.GetInt16(33);
                        int driverNumPitStops = MainWindow.sqlite_datareader.GetInt16(34);
                        int driverPoints = MainWindow.sqlite_datareader.GetInt16(35);
                        int driverOvertakes = MainWindow.sqlite_datareader.GetInt16(39);

                        // Distance led in metres; the label shows the sum in kilometres.
                        leadershipLengthDistance += MainWindow.sqlite_datareader.GetInt32(40); //in Metern

                        int driverLapsWasLeading = MainWindow.sqlite_datareader.GetInt16(41);
                        leadershipLaps += driverLapsWasLeading;

                        sumOvertakes = sumOvertakes + driverOvertakes;
                        double driverStartReaction = MainWindow.sqlite_datareader.GetDouble(47); //in Sekunden
                        // Zero or negative reaction times are left out of both the sum and the
                        // count.
                        if (driverStartReaction > 0)
                        {
                            totalStartReactionSum += driverStartReaction;
                            totalStartReactionCount++;
                            avgStartReaction = totalStartReactionSum / totalStartReactionCount;
                        }

                        //E_Online_Gaming_Verification
                        int online = -1;
                        // If column 53 cannot be read as a 16-bit integer, online stays -1 and the
                        // row shows "n.a.".
                        try
                        {
                            online = MainWindow.sqlite_datareader.GetInt16(53);
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("online: " + ex.Message);
                        }
                        String networkGame = "";

                        // Only 1 means Online and -1 means not available; any other value, 0
                        // included, shows Offline.
                        if (online == 1)
                        {
                            networkGame = "Online";
                        }
                        else if (online == -1)
                        {
                            networkGame = "n.a.";
                        }
                        else
                        {
                            networkGame = "Offline";
                        }

                        // Session types 10 and up count as races for wins, podiums, starts,
                        // average position and status counts.
                        if (sessionType >= 10 && driverRacePosition == 1)
                        {
                            numWins++;
                        }
                            if (sessionType >= 10 && driverRacePosition <= 3)
                            {
                                numPodiums++;
                            }
                            if (sessionType >= 10)
                            {
                                // bestRacePos keeps the lowest position seen in a race row.
                                if (driverRacePosition < bestRacePos)
                                {
                                    bestRacePos = driverRacePosition;
                                }
                                numRaces++;
                                sumRacePos = sumRacePos + driverRacePosition;
                                // Positions 2 and 5 after two races give 3.5, which the label
                                // rounds to a whole number.
                                avgRacePos = (double)sumRacePos / (double)numRaces;

                                if (driverStatus == MainWindow.mResultStatus[7]) // 7 Retired
                                {
                                    numRetirements++;
                                }
                                if (driverStatus == MainWindow.mResultStatus[5]) // 5 Disqualified
                                {
                                    numDQ++;
                                }
                                if (driverStatus == MainWindow.mResultStatus[4]) // 4 DNF
                                {
                                    numDNFs++;
                                }
                            // Penalty time is summed only for race rows.
                            sumPenaltyTime = sumPenaltyTime + driverPenaltyTime;
                            }
                        // Points are summed over every row, whatever its session type.
                        sumPoints = sumPoints + driverPoints;

                        //SeriesCollection for first and second diagram
                        if (trackTemp > 0)
                        SeriesCollectionCareerHistory[0].Values.Add(trackTemp);

                        // Only positive values are added, so a series can have fewer points than
                        // there are rows and its points need not line up with rows.
                        if (tyreWearRearLeft > 0)
                        SeriesCollectionCareerHistory[1].Values.Add(tyreWearRearLeft);

                        if (airTemp > 0)
                        SeriesCollectionCareerHistory[2].Values.Add(airTemp);

                        if (tyreWearFrontLeft > 0)
                        SeriesCollectionCareerHistory[3].Values.Add(tyreWearFrontLeft);

                        if (tyreWearRearRight > 0)
                        SeriesCollectionCareerHistory[4].Values.Add(tyreWearRearRight);

                        if (tyreWearFrontRight > 0)
                        SeriesCollectionCareerHistory[5].Values.Add(tyreWearFrontRight);

                        //Add to data candidates
                        careerHistoryData.Add(new CareerHistory
                        {
                            Id = val,
                            Date = date,
                            SeasonId = seasonId,
                            SessionId = sessionId,
                            WeekEndId = weekendId,
                            SessionType = MainWindow.mSession2[sessionType],
                            SessionEra = MainWindow.mSessionEra[sessionEra],
                            Track = trackName,
                            Pos = driverRacePosition,
                            DriverGridPos = driverQualifyingPosition,
                            Car = driverCar,
                            DriverBestLapTime = MainWindow.timeFormat(driverBestLapTime),
                            DriverNumPenalty = driverNumPenalty,
                            DriverPenaltyTime = driverPenaltyTime,
                            DriverNumPitStops = driverNumPitStops,
                            DriverPoints = driverPoints,
                            DriverStatus = driverStatus,
                            TyreWearSoft = Math.Round(tyreWearSoftAvrg, 2),
                            TyreWearMedium = Math.Round(tyreWearMediumAvrg, 2),
                            TyreWearHard = Math.Round(tyreWearHardAvrg, 2),
                            NetworkGame = networkGame,
                            DriverOvertakes = driverOvertakes,
                            DriverLaps = driverLaps,
                            DriverFuel = Math.Round(driverFuel, 2)
                        });
                    }

                    // If an exception happens earlier, the catch below closes the reader.
                    MainWindow.sqlite_datareader.Close();

                    // Only set after all rows were read, so on error or with the database disabled
                    // this label keeps its previous text.
                    lb_Overtakes.Content = "Overtakes: " + sumOvertakes.ToString("0");
                }
            }
            catch (Exception ex)
            {
                // The reader may still be open from the loop, or null if the failure came before
                // it was created.
                MainWindow.sqlite_datareader?.Close();
                MessageBox.Show("Database has an error. " + ex.Message);
            }

            // These run on success, on error and with the database disabled, so after a failure
            // mid-loop they show totals for the rows read so far.
            lb_Pole.Content = "Pole Positions: " + numPoleAll.ToString();
            // The "0" format rounds the average to a whole number, so 3.6 shows as 4.
            lb_AvgQualPos.Content = "Avg Qualifying Position: " + avgQualifyingPos.ToString("0");
            lb_AvgQualPos.ToolTip = numQualifying.ToString() + " Q3 sessions attended.";
            lb_Q3Achieved.Content = "Q3 Achieved: " + numQ3Achieved.ToString();
            lb_Wins.Content = "Wins: " + numWins.ToString("0");
            lb_Podiums.Content = "Podiums: " + numPodiums.ToString("0");
            lb_AvgRacePos.Content = "Avg Race Position: " + avgRacePos.ToString("0");
            lb_BestResult.Content = "Best Result: " + bestRacePos.ToString();
            lb_FastestLaps.Content = "Fastest Lap: " + numFastestLap.ToString();
            lb_Starts.Content = "Starts: " + numRaces.ToString("0");
            lb_Points.Content = "Points: " + sumPoints.ToString("0");
            lb_DnF.Content = "Did not Finish: " + numDNFs.ToString("0");
            lb_Retirements.Content = "Retirements: " + numRetirements.ToString("0");
            lb_Disqualifications.Content = "Disqualifications: " + numDQ.ToString("0");
            lb_PenSum.Content = "Penalty time accumulated: " + sumPenaltyTime.ToString("0");
            lb_LapsDriven.Content = "Laps Driven: " + sumLapsDriven.ToString("0");
            // Metres are turned into kilometres with one decimal, so 12345 m shows as 12.3 km.
            lb_LeadershipDistance.Content = "Leadership Mileage: " + (leadershipLengthDistance / 1000d).ToString("0.0") + " km";
            lb_LeadershipLaps.Content = "Leadership Laps: " + leadershipLaps.ToString("0") + " laps";
            // Shown in seconds with two decimals, so 0.4567 shows as 0.46 s.
            lb_StartReaction.Content = "Start Reaction Avg: " + avgStartReaction.ToString("0.00") + " s";
        }

        /// <summary>
        /// Unpacks a gzip file into a file with the same path minus its last extension, unless that
        /// file already exists.
        /// </summary>
        public static void Decompress(FileInfo fileToDecompress)
        {
            using (FileStream originalFileStream = fileToDecompress.OpenRead())
            {
                string currentFileName = fileToDecompress.FullName;
                // Strips only the last extension, so run.csv.gz becomes run.csv.
                string newFileName = currentFileName.Remove(currentFileName.Length - fileToDecompress.Extension.Length);

                // An existing target is never overwritten; the source is still opened and closed.
                if (!File.Exists(newFileName))
                {
                    using (FileStream decompressedFileStream = File.Create(newFileName))
                    {
                        // The decompressing stream wraps the source stream, and the using blocks
                        // close both files once the copy is done.
                        using (GZipStream decompressionStream = new GZipStream(originalFileStream, CompressionMode.Decompress))
                        {
                            decompressionStream.CopyTo(decompressedFileStream);
                            Console.WriteLine("Decompressed: {0}", fileToDecompress.Name);
                        }
                    }
                }
            }
        }

        #region CMD_TelemetryScenarios

        /// <summary>
        /// On load the combo box gets its item list and the stored index is restored; when that
        /// changes the index, SelectionChanged fires and redraws diagram 1.
        /// </summary>
        private void Cmd_TelemetryScenario1(object sender, RoutedEventArgs e)
        {
            (sender as ComboBox).ItemsSource = telemetryScenarios1;
            cmd_TelemetryScenario1.SelectedIndex = telemetryScenariosSelection1;
        }

        /// <summary>
        /// Stores the index and redraws diagram 1 with the new scenario.
        /// </summary>
        private void Cmd_TelemetryScenario1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The stored selection is an index, which the loaded handler restores with SelectedIndex.
            telemetryScenariosSelection1 = cmd_TelemetryScenario1.SelectedIndex;
            updateDiagram1();
        }

        /// <summary>
        /// Shows the shared setup comment held by MainWindow; setting Text raises TextChanged,
        /// which writes the same value back.
        /// </summary>
        private void tb_setupComment_Loaded(object sender, RoutedEventArgs e)
        {
            tb_setupComment.Text = MainWindow.setupComment;
        }

        /// <summary>
        /// Each edit updates the shared comment and mirrors it into the vehicle status window.
        /// </summary>
        private void tb_setupComment_TextChanged_1(object sender, TextChangedEventArgs e)
        {
            MainWindow.setupComment = tb_setupComment.Text;

            // MainWindow.windowVehicleStatus must exist whenever this text changes, including the
            // change made in the Loaded handler.
            MainWindow.windowVehicleStatus.TbSetupComment.Text = MainWindow.setupComment;
        }

        /// <summary>
        /// Same pattern as scenario 1, for the second diagram.
        /// </summary>
        private void Cmd_TelemetryScenario2(object sender, RoutedEventArgs e)
        {
            (sender as ComboBox).ItemsSource = telemetryScenarios2;
            cmd_TelemetryScenario2.SelectedIndex = telemetryScenariosSelection2;
        }

        /// <summary>
        /// Stores the index and redraws diagram 2.
        /// </summary>
        private void Cmd_TelemetryScenario2_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            telemetryScenariosSelection2 = cmd_TelemetryScenario2.SelectedIndex;
            updateDiagram2();
        }

        /// <summary>
        /// Same pattern as scenario 1, for the third diagram.
        /// </summary>
        private void Cmd_TelemetryScenario3(object sender, RoutedEventArgs e)
        {
            (sender as ComboBox).ItemsSource = telemetryScenarios3;
            cmd_TelemetryScenario3.SelectedIndex = telemetryScenariosSelection3;
        }

        /// <summary>
        /// Stores the index and redraws diagram 3.
        /// </summary>
        private void Cmd_TelemetryScenario3_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            telemetryScenariosSelection3 = cmd_TelemetryScenario3.SelectedIndex;
            updateDiagram3();
        }

        #endregion

        /// <summary>
        /// Reloads the career data with the query kept in tempCareerSessionSelection.
        /// </summary>
        private void ButtonRefresh_Click(object sender, RoutedEventArgs e)
        {
            CareerDatabaseLoad(tempCareerSessionSelection);
        }

        /// <summary>
        /// Keeps a copy of the selected rows; each list item is a CareerHistory added by
        /// CareerDatabaseLoad.
        /// </summary>
        private void lst_careerHistory_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            selectedCareerItems = LstCareerHistory.SelectedItems.Cast<CareerHistory>().ToList();
        }

        /// <summary>
        /// Reads a comma-separated benchmark log: the header line locates the wanted columns, then
        /// each data row is parsed into the mB1 arrays at index benchmarkCounter1. Any error,
        /// including a missing file, is shown in a message box.
        /// </summary>
        private void LoadBenchmark1(string filename)
        {
            //22.10.22, added Benchmark Database

            Console.WriteLine("Measurement path: {0}", filename);

            //Only store the column number once
            int column_GPUUsage = -1;
            // -1 means the column was not found in the header, and its array is then left
            // untouched.
            int column_GPUPower = -1;
            int column_CPUUsage = -1;
            int column_FPS = -1;
            int column_GPUTemp = -1;
            int column_GPUTempHotspot = -1;

            //Data
            try
            {
                using (StreamReader s = new StreamReader(filename))
                {
                    //Read first line and find Index/ColumnNumber of the measured values
                    String o = s.ReadLine();
                    // An empty file gives a null header, whose Split throws and ends in the
                    // message box below.
                    String[] splits = o.Split(',');
                    for (int i = 0; i < splits.Count(); i++)
                    {
                        // Headers must match exactly, in either spelling; if a name appears twice
                        // the later column wins.
                        if (splits[i] == "GPU UTIL" || splits[i] == "GPU-AUSLASTUNG")
                        {
                            column_GPUUsage = i;
                        }
                        if (splits[i] == "GPU PWR" || splits[i] == "GPU-LEISTUNG")
                        {
                            column_GPUPower = i;
                        }
                        if (splits[i] == "CPU UTIL" || splits[i] == "CPU-AUSLASTUNG")
                        {
                            column_CPUUsage = i;
                        }
                        if (splits[i] == "FPS")
                        {
                            column_FPS = i;
                        }
                        if (splits[i] == "GPU TEMP" || splits[i] == "GPU-TEMP.")
                        {
                            column_GPUTemp = i;
                        }
                        if (splits[i] == "GPU Hotspot" || splits[i] == "GPU-Hotspot")
                        {
                            column_GPUTempHotspot = i;
                        }
                    }

                    // Reset before reading, so afterwards it holds the number of data rows read.
                    benchmarkCounter1 = 0;

                    //Read next lines
                    do
                    {
                        o = s.ReadLine();

                        Console.WriteLine(o);

                        // End of file leaves the loop with benchmarkCounter1 equal to the row
                        // count.
                        if (o == null)
                        {
                            break;
                        }

                        splits = o.Split(',');

                        if (column_GPUUsage >= 0)
                        {
                            // Invariant culture means values must use a dot as the decimal
                            // separator, such as 97.5.
                            mB1_GPU[benchmarkCounter1] = double.Parse(splits[column_GPUUsage], CultureInfo.InvariantCulture);
                        }
                        if (column_GPUPower >= 0)
                        {
                            mB1_GPUPower[benchmarkCounter1] = double.Parse(splits[column_GPUPower], CultureInfo.InvariantCulture);
                        }
                        if (column_CPUUsage >= 0)
                        {
                            mB1_CPUUsage[benchmarkCounter1] = double.Parse(splits[column_CPUUsage], CultureInfo.InvariantCulture);
                        }
                        if (column_FPS >= 0)
                        {
                            mB1_FPS[benchmarkCounter1] = double.Parse(splits[column_FPS], CultureInfo.InvariantCulture);
                        }
                        if (column_GPUTemp >= 0)
                        {
                            mB1_GPUTemp[benchmarkCounter1] = double.Parse(splits[column_GPUTemp], CultureInfo.InvariantCulture);
                        }
                        if (column_GPUTempHotspot >= 0)
                        {
                            mB1_GPUTempH[benchmarkCounter1] = double.Parse(splits[column_GPUTempHotspot], CultureInfo.InvariantCulture);
                        }

                        // Reading stops after 100000 rows even if the file has more.
                        benchmarkCounter1++;

                    } while (benchmarkCounter1 != 100000);
                }
            }
            catch (Exception ex)
            {
                // On a failed row the arrays keep everything parsed before it, and
                // benchmarkCounter1 counts those rows.
                MessageBox.Show($"Can't open benchmark-file. Reason: {ex.Message}");
            }
        }

        /// <summary>
        /// Works like LoadBenchmark1 but fills the mB2 arrays and benchmarkCounter2, and has no
        /// catch, so a missing file, an empty file or a bad value throws to the caller.
        /// </summary>
        private void LoadBenchmark2(string filename)
        {
            //22.10.22, added Benchmark Database

            Console.WriteLine("Measurement path: {0}", filename);

            //Only store the column number once
            int column_GPUUsage = -1;
            int column_GPUPower = -1;
            int column_CPUUsage = -1;
            int column_FPS = -1;
            int column_GPUTemp = -1;
            int column_GPUTempHotspot = -1;

            //Data
            using (StreamReader s = new StreamReader(filename))
            {
                //Read first line and find Index/ColumnNumber of the measured values
                String o = s.ReadLine();
                // A null header from an empty file makes Split throw, and the exception reaches
                // the caller.
                String[] splits = o.Split(',');
                for (int i = 0; i < splits.Count(); i++)
                {
                    if (splits[i] == "GPU UTIL" || splits[i] == "GPU-AUSLASTUNG")
                    {
                        column_GPUUsage = i;
                    }
                    if (splits[i] == "GPU PWR" || splits[i] == "GPU-LEISTUNG")
                    {
                        column_GPUPower = i;
                    }
                    if (splits[i] == "CPU UTIL" || splits[i] == "CPU-AUSLASTUNG")
                    {
                        column_CPUUsage = i;
                    }
                    if (splits[i] == "FPS")
                    {
                        column_FPS = i;
                    }
                    if (splits[i] == "GPU TEMP" || splits[i] == "GPU-TEMP.")
                    {
                        column_GPUTemp = i;
                    }
                    if (splits[i] == "GPU Hotspot" || splits[i] == "GPU-Hotspot")
                    {
                        column_GPUTempHotspot = i;
                    }
                }

                // Reset before reading, so afterwards it holds the number of rows read.
                benchmarkCounter2 = 0;

                //Read next lines
                do
                {
                    o = s.ReadLine();

                    Console.WriteLine(o);

                    if (o == null)
                    {
                        // Returning from inside the using block still closes the reader.
                        return;
                    }

                    splits = o.Split(',');

                    if (column_GPUUsage >= 0)
                    {
                        mB2_GPU[benchmarkCounter2] = double.Parse(splits[column_GPUUsage], CultureInfo.InvariantCulture);
                    }
                    if (column_GPUPower >= 0)
                    {
                        mB2_GPUPower[benchmarkCounter2] = double.Parse(splits[column_GPUPower], CultureInfo.InvariantCulture);
                    }
                    if (column_CPUUsage >= 0)
                    {
                        mB2_CPUUsage[benchmarkCounter2] = double.Parse(splits[column_CPUUsage], CultureInfo.InvariantCulture);
                    }
                    if (column_FPS >= 0)
                    {
                        mB2_FPS[benchmarkCounter2] = double.Parse(splits[column_FPS], CultureInfo.InvariantCulture);
                    }
                    if (column_GPUTemp >= 0)
                    {
                        mB2_GPUTemp[benchmarkCounter2] = double.Parse(splits[column_GPUTemp], CultureInfo.InvariantCulture);
                    }
                    if (column_GPUTempHotspot >= 0)
                    {
                        mB2_GPUTempH[benchmarkCounter2] = double.Parse(splits[column_GPUTempHotspot], CultureInfo.InvariantCulture);
                    }

                    // Reading stops after 100000 rows even if the file has more.
                    benchmarkCounter2++;

                } while (benchmarkCounter2 != 100000);
            }
        }
    }
}
