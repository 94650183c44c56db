/*
 * Handles a set of TabWindow events. Header clicks toggle the top-speed source and the
 * gap/interval display, row clicks open a driver's lap list, and tab clicks record the active tab
 * in MainWindow.displayTabCycle. It also filters text input and exports the player's car setup to
 * a CSV file for each track. Nearly all state lives in static MainWindow fields, so the handlers
 * flip flags or indices there and then ask for a redraw through UpdateTab, the
 * triggerRaceTable/triggerTabTable flags, UpdateTabCareer or UpdateRacePrep. UpdateStats fills the
 * stats window from MainWindow's per-driver lap arrays, and the setup export reads any existing
 * file for the track, adds the current setup as a new column and rewrites the whole file.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using LiveCharts;
using LiveCharts.Wpf;
using LiveCharts.Defaults;
using System.IO;
using Microsoft.Win32;
using MahApps.Metro.IconPacks;
using System.Linq;
using System.Media;
using System.Windows.Input;
using System.Data.Entity;
using System.Windows.Media;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Pen = System.Drawing.Pen;
using System.Reflection.Emit;

namespace TeamTelemetry_F1_2022
{
    /// <summary>
    /// Interaction logic for TabWindow.xaml
    /// </summary>
    public partial class TabWindow : Window
    {
        /// <summary>
        /// Toggles which source supplies top speeds: true means Codemasters and false means
        /// TeamTelemetry. Each switch is logged with a timestamp in the radio message list, and
        /// UpdateTab then redraws so the shown speeds follow the new choice.
        /// </summary>
        private void lvUsersColumnHeader_Click(object sender, RoutedEventArgs e)        // Codemaster / TeamTelemetry
        {
            pTopSpeedSource = !pTopSpeedSource;
            if (pTopSpeedSource)
            {
                lb_radioMsg.Items.Add(DateTime.Now.ToLongTimeString() + ": Top Speed source changed to Codemasters");

                // The new message is selected and scrolled into view only while the first tab of
                // tab_info is showing; otherwise it is just appended.
                if (tab_info.SelectedIndex == 0)
                {
                    lb_radioMsg.SelectedIndex = lb_radioMsg.Items.Count - 1;
                    lb_radioMsg.ScrollIntoView(lb_radioMsg.SelectedItem);
                }
            }
            else
            {
                lb_radioMsg.Items.Add(DateTime.Now.ToLongTimeString() + ": Top Speed source changed to TeamTelemetry");

                if (tab_info.SelectedIndex == 0)
                {
                    lb_radioMsg.SelectedIndex = lb_radioMsg.Items.Count - 1;
                    lb_radioMsg.ScrollIntoView(lb_radioMsg.SelectedItem);
                }
            }
            // Runs after either branch, so the views always pick up the new pTopSpeedSource value.
            UpdateTab();
        }

        private void ListViewItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)                     // Open Best Lap Timings LapList from TabWindow
        {
            ((ListViewItem)sender).IsSelected = true;       // the preview comes before the click selects the row
            // If the click did not leave a row selected, there is nothing to open.
            if (lst_BestLapTimings.SelectedItem == null)
                return;

            BestLapTimingsClass item = (lst_BestLapTimings.SelectedItem as BestLapTimingsClass)!;
            // DriverPos is a position; m_Platz maps it to the driver index used by the lap arrays,
            // which is stored in MainWindow.drvIndex before MainWindow.UpdateStats builds that
            // driver's lap list.
            MainWindow.drvIndex = MainWindow.m_Platz[item.DriverPos];
            MainWindow.UpdateStats(MainWindow.drvIndex, 1);
        }
        /// <summary>
        /// Works the same as the best-lap handler above, but for rows of the timing list, whose
        /// items are RaceData.
        /// </summary>
        private void ListViewItemTiming_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)               // Open Timing Tower LapList from TabWindow
        {
            ((ListViewItem)sender).IsSelected = true;
            if (lstNames_temp.SelectedItem == null)
                return;

            RaceData item = (lstNames_temp.SelectedItem as RaceData)!;
            MainWindow.drvIndex = MainWindow.m_Platz[item.DriverPos];
            MainWindow.UpdateStats(MainWindow.drvIndex, 1);
        }

        /// <summary>
        /// Fills MainWindow.windowStats for one driver: the driver's sector and lap bests, the
        /// session bests, the gaps between them, who holds each session best, and one row per
        /// completed lap. windowStats must already exist, and drvIndex must be a valid index into
        /// the per-driver arrays.
        /// </summary>
        public void UpdateStats(int drvIndex)               // display lap list from TabWindow
        {
            // statsDriverIdx and pStats record which driver the stats window shows and that it is
            // showing.
            MainWindow.statsDriverIdx = drvIndex;
            MainWindow.pStats = true;

            // Sector times go through timeFormatS and lap times through timeFormat, and the same
            // split applies to the lap rows built below.
            MainWindow.windowStats.lb_bestS1.Content = MainWindow.timeFormatS(MainWindow.temp_bestS1R[drvIndex]);
            MainWindow.windowStats.lb_bestS2.Content = MainWindow.timeFormatS(MainWindow.temp_bestS2R[drvIndex]);
            MainWindow.windowStats.lb_bestS3.Content = MainWindow.timeFormatS(MainWindow.temp_bestS3R[drvIndex]);
            MainWindow.windowStats.lb_bestLap.Content = MainWindow.timeFormat(MainWindow.temp_bestLap[drvIndex]);

            MainWindow.windowStats.lb_veryBestS1.Content = MainWindow.timeFormatS(MainWindow.temp_verybestS1R);
            MainWindow.windowStats.lb_veryBestS2.Content = MainWindow.timeFormatS(MainWindow.temp_verybestS2R);
            MainWindow.windowStats.lb_veryBestS3.Content = MainWindow.timeFormatS(MainWindow.temp_verybestS3R);
            MainWindow.windowStats.lb_veryBestLap.Content = MainWindow.timeFormat(MainWindow.temp_FastestLapTime);

            // Each gap is the driver's best minus the session best, so it is zero when the driver
            // holds that best. For example, a best S1 of 30.2 against a session best of 29.9 gives
            // 0.3 before formatting.
            MainWindow.windowStats.lb_diffS1.Content = MainWindow.timeFormatDeltaW1(MainWindow.temp_bestS1R[drvIndex] - MainWindow.temp_verybestS1R);
            MainWindow.windowStats.lb_diffS2.Content = MainWindow.timeFormatDeltaW1(MainWindow.temp_bestS2R[drvIndex] - MainWindow.temp_verybestS2R);
            MainWindow.windowStats.lb_diffS3.Content = MainWindow.timeFormatDeltaW1(MainWindow.temp_bestS3R[drvIndex] - MainWindow.temp_verybestS3R);
            MainWindow.windowStats.lb_diffBestLap.Content = MainWindow.timeFormatDeltaW1(MainWindow.temp_bestLap[drvIndex] - MainWindow.temp_FastestLapTime);

            // The m_best*_DriverID values index driverAbr to show the holder of each session best.
            MainWindow.windowStats.lb_DriverBestLap.Content = MainWindow.driverAbr[MainWindow.m_bestLap_DriverID];
            MainWindow.windowStats.lb_DriverBestS1.Content = MainWindow.driverAbr[MainWindow.m_bestS1_DriverID];
            MainWindow.windowStats.lb_DriverBestS2.Content = MainWindow.driverAbr[MainWindow.m_bestS2_DriverID];
            MainWindow.windowStats.lb_DriverBestS3.Content = MainWindow.driverAbr[MainWindow.m_bestS3_DriverID];

            MainWindow.windowStats.lb1.Content = MainWindow.driverName[MainWindow.m_driverIdAbr[drvIndex]].ToString();

            // The shared collection is emptied first so that rebuilding does not add this driver's
            // laps after the previous list.
            if (MainWindow.raceStats.Count > 0) { MainWindow.raceStats.Clear(); }

            // Laps are read from index 1 up to and including data_lap[drvIndex], so a driver with
            // 3 laps gets rows 1, 2 and 3.
            for (var i = 1; i <= MainWindow.data_lap[drvIndex]; i++)
            {
                // Each sector and the lap follow the same colour rule: magenta if the time equals
                // the session best, else green if it equals the driver's own best, else white. The
                // session check comes first, so a time that is both shows magenta.
                if (MainWindow.data_s1[drvIndex, i] == MainWindow.temp_verybestS1R) temp_bestS1Color = System.Windows.Media.Brushes.Magenta;
                else if (MainWindow.data_s1[drvIndex, i] == MainWindow.temp_bestS1R[drvIndex]) temp_bestS1Color = System.Windows.Media.Brushes.Green;
                else temp_bestS1Color = System.Windows.Media.Brushes.White;

                if (MainWindow.data_s2[drvIndex, i] == MainWindow.temp_verybestS2R) temp_bestS2Color = System.Windows.Media.Brushes.Magenta;
                else if (MainWindow.data_s2[drvIndex, i] == MainWindow.temp_bestS2R[drvIndex]) temp_bestS2Color = System.Windows.Media.Brushes.Green;
                else temp_bestS2Color = System.Windows.Media.Brushes.White;

                if (MainWindow.data_s3[drvIndex, i] == MainWindow.temp_verybestS3R) temp_bestS3Color = System.Windows.Media.Brushes.Magenta;
                else if (MainWindow.data_s3[drvIndex, i] == MainWindow.temp_bestS3R[drvIndex]) temp_bestS3Color = System.Windows.Media.Brushes.Green;
                else temp_bestS3Color = System.Windows.Media.Brushes.White;

                if (MainWindow.data_lapTime[drvIndex, i] == MainWindow.temp_FastestLapTime) m_LapColor = System.Windows.Media.Brushes.Magenta;
                else if (MainWindow.data_lapTime[drvIndex, i] == MainWindow.temp_bestLap[drvIndex]) m_LapColor = System.Windows.Media.Brushes.Green;
                else m_LapColor = System.Windows.Media.Brushes.White;

                // An invalid lap turns all four cells red, which overrides any best-time colour
                // chosen above.
                if (MainWindow.data_invalid[drvIndex, i] == 1)
                {
                    temp_bestS1Color = System.Windows.Media.Brushes.Red;
                    temp_bestS2Color = System.Windows.Media.Brushes.Red;
                    temp_bestS3Color = System.Windows.Media.Brushes.Red;
                    m_LapColor = System.Windows.Media.Brushes.Red;
                }
                string t_topSpeed = "";
                // With pSpeed equal to 1 the stored speed is shown as it is; otherwise it is
                // multiplied by 0.621371, the kilometres-to-miles factor. The "###" format prints
                // no digits for zero, so a lap with no recorded speed shows an empty cell.
                if (MainWindow.pSpeed == 1) t_topSpeed = MainWindow.data_topSpeed[drvIndex, i]!.ToString("###");
                else t_topSpeed = (MainWindow.data_topSpeed[drvIndex, i] * 0.621371)!.ToString("###");

                // Each row holds pre-formatted strings and brushes. The ERS figure is divided by
                // 1000 and shown as a whole number, and the tyre image comes from mTyreImg,
                // indexed by the compound stored for that lap.
                MainWindow.raceStats.Add(new RaceStats
                {
                    lap = i,
                    t_S1 = MainWindow.timeFormatS(MainWindow.data_s1[drvIndex, i]),
                    ColorS1 = temp_bestS1Color,
                    t_S2 = MainWindow.timeFormatS(MainWindow.data_s2[drvIndex, i]),
                    ColorS2 = temp_bestS2Color,
                    t_S3 = MainWindow.timeFormatS(MainWindow.data_s3[drvIndex, i]),
                    ColorS3 = temp_bestS3Color,
                    t_lapTime = MainWindow.timeFormat(MainWindow.data_lapTime[drvIndex, i]),
                    ColorLapTime = m_LapColor,
                    tyres = MainWindow.mTyreImg[MainWindow.data_tyres[drvIndex, i]],
                    tyresWidth = MainWindow.pStatFontSize,
                    wear = MainWindow.data_tyresWear[drvIndex, i]!.ToString("#0"),
                    fuel = MainWindow.data_fuel[drvIndex, i]!.ToString("#.#"),
                    ers = (MainWindow.data_ersDeployed[drvIndex, i] / 1000f).ToString("###0"),
                    fullLoad = MainWindow.data_fullLoad[drvIndex, i]!.ToString("0.00"),
                    coasting = MainWindow.data_coasting[drvIndex, i]!.ToString("0.00"),
                    KPIsteer = MainWindow.data_KPIsteer[drvIndex, i]!.ToString("0"),
                    topSpeed = t_topSpeed,
                }) ;
            }
            // The list is rebound and its font size set after filling, then scrolled to the last
            // row so the latest lap stays visible.
            MainWindow.windowStats.lst_raceStats.ItemsSource = MainWindow.raceStats;
            MainWindow.windowStats.lst_raceStats.FontSize = MainWindow.pStatFontSize;
            if (MainWindow.raceStats.Count > 0) MainWindow.windowStats.lst_raceStats.ScrollIntoView(MainWindow.raceStats[MainWindow.raceStats.Count - 1]);
        }
        /// <summary>
        /// Rejects typed text that contains any non-digit. The pattern matches one or more
        /// characters outside 0-9, and setting Handled keeps that input out of the box, so "12"
        /// passes while "1a" or "-" is blocked.
        /// </summary>
        private void NumberValidationTextBox(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }
        private void tb_TyreWearThresTabWindow_TextChanged(object sender, TextChangedEventArgs e)                       // change Tyre wear threshold dynamically
        {
            int t_tyreWear = 0;
            // TryParse fails on empty or non-numeric text, which leaves both thresholds at their
            // previous value. A parsed number updates tyreThres1 and tyreThresTabWindow together.
            if (int.TryParse(tb_TyreWearThresTabWindow.Text, out t_tyreWear))
            {
                MainWindow.tyreThres1 = t_tyreWear;
                MainWindow.tyreThresTabWindow = t_tyreWear;
            }
        }


        #region _TAB SelectionChanged

        /// <summary>
        /// Each tab header's preview handler stores that tab's number, 0 to 8, in
        /// MainWindow.displayTabCycle so the main window knows which tab is active.
        /// </summary>
        private void tab_Statistic_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            MainWindow.displayTabCycle = 0;
        }
        private void tb_Track_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            MainWindow.displayTabCycle = 1;
        }
        private void tb_Best_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            MainWindow.displayTabCycle = 2;
        }
        private void tb_Timing_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            MainWindow.displayTabCycle = 3;
        }
        private void tb_vehicle_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            MainWindow.displayTabCycle = 4;
        }
        private void tb_Rival_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            MainWindow.displayTabCycle = 5;
        }
        private void tb_tabSetup_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            MainWindow.displayTabCycle = 6;
        }
        private void tb_career_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The career database is reloaded with lastSQLCommand only when arriving from another
            // tab, so clicking the career tab again while it is open runs no new query.
            // UpdateTabCareer still runs on every click.
            if (MainWindow.displayTabCycle != 7) 
            {
                CareerDatabaseLoad(lastSQLCommand); 
            }
            MainWindow.displayTabCycle = 7;
            UpdateTabCareer();
        }
        private void tb_racePrep_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            MainWindow.displayTabCycle = 8;
            // The race preparation view is refreshed on every click, not only when switching to
            // that tab.
            UpdateRacePrep();
        }
        #endregion _

        /// <summary>
        /// Switches column 7 between Gap and Interval in both the race timing table and this
        /// window's timing list, so that column must hold the gap in both GridViews. The two
        /// trigger flags ask both tables to redraw in the new mode.
        /// </summary>
        private void lvGapHeader_Click(object sender, RoutedEventArgs e)
        {
            if (MainWindow.pLiveTimingDelta)
            {
                MainWindow.pLiveTimingDelta = false;
                ((GridView)MainWindow.windowRaceTimingTable.LstNamesTemp.View).Columns[7].Header = "Gap";
                ((GridView)MainWindow.windowTab.lstNames_temp.View).Columns[7].Header = "Gap";
            }
            else
            {
                MainWindow.pLiveTimingDelta = true;
                ((GridView)MainWindow.windowRaceTimingTable.LstNamesTemp.View).Columns[7].Header = "Interval";
                ((GridView)MainWindow.windowTab.lstNames_temp.View).Columns[7].Header = "Interval";
            }
            MainWindow.triggerRaceTable = true;
            MainWindow.triggerTabTable = true;
        }
        private void tb_setupComment_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Rebuilds setupName from the name box and the setup number label, joined by an
            // underscore: a name of "Quali" and a number of 3 give "Quali_3". The export writes
            // this value into its Setup Name row.
            MainWindow.setupName = tb_setupName.Text.ToString() + "_" + lb_SetupNumber.Content.ToString();
            Console.WriteLine(MainWindow.setupName);
        }

        /// <summary>
        /// Keeps one semicolon-separated file per track, named after the current track, with one
        /// column per setup. Column 0 holds the row labels and each later column holds one saved
        /// setup. The existing columns are read, the player's current setup is added as the last
        /// column, and the whole file is rewritten.
        /// </summary>
        private void SetUpExportCSV(object sender, RoutedEventArgs e)                          // Save setup to txt file as csv
        {
            String fileName = MainWindow.mTrack[(int)MainWindow.m_trackId] + ".csv";
            String myPath = Path.Combine(MainWindow.pathSetupString, fileName);

            // The setup folder is created on first use so that the writer below can create the
            // file.
            if (Directory.Exists(MainWindow.pathSetupString))
                { Console.WriteLine("That path exists already."); }
            else
                { Directory.CreateDirectory(MainWindow.pathSetupString); }

            try
            {
                // Stays 0 when no file exists yet, so the copy loop is skipped and the new file
                // holds only setup number 1.
                int maxColumns = 0;

                // Each array holds one row of the file split on ';', with index 0 being the label.
                // A file read replaces every array with its split row, except t3_comments in the
                // branch that treats the row after Ballast as the comment row.
                string[] t3_Name = new string[500];
                string[] t3_Date = new string[500];

                string[] t3_frontWing = new string[500];
                string[] t3_rearWing = new string[500];

                string[] t3_onThrottle = new string[500];
                string[] t3_offThrottle = new string[500];

                string[] t3_frontCamb = new string[500];
                string[] t3_rearCamb = new string[500];
                string[] t3_frontToe = new string[500];
                string[] t3_rearToe = new string[500];

                string[] t3_frontSusp = new string[500];
                string[] t3_rearSusp = new string[500];
                string[] t3_frontARB = new string[500];
                string[] t3_rearARB = new string[500];
                string[] t3_frontHeight = new string[500];
                string[] t3_rearHeight = new string[500];

                string[] t3_brakePress = new string[500];
                string[] t3_brakeBias = new string[500];
                string[] t3_FRP = new string[500];
                string[] t3_FLP = new string[500];
                string[] t3_RRP = new string[500];
                string[] t3_RLP = new string[500];

                string[] t3_ballast = new string[500];
                string[] t3_fuelLoad = new string[500];
                string[] t3_comments = new string[500];

                Console.WriteLine("Everything is prepared to write file:");

                if (File.Exists(myPath))        // read existing file csv file
                {
                    MessageBox.Show("Setup already exists. Data will be added.");

                    try
                    {
                        // FileShare.ReadWrite lets the file be opened even while another program
                        // holds it open for writing.
                        FileStream file = new FileStream(myPath, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite);
                        using (var reader = new StreamReader(file, System.Text.Encoding.Default))
                        {
                            // The first line is the track name; it is only echoed to the console.
                            Console.WriteLine(reader.ReadLine());

                            // The Setup No row has one label plus one field per setup, so its
                            // field count minus 1 is the number of stored setups: "Setup No;1;2"
                            // gives 3 fields and a maxColumns of 2.
                            maxColumns = reader.ReadLine().Split(';').Count() - 1;                     // get number of columns
                            Console.WriteLine("Number of Setups: " + maxColumns.ToString());

                            t3_Name = reader.ReadLine().Split(';');
                            t3_Date = reader.ReadLine().Split(';');

                            // Skips the separator line that is written as ";" after the Date row.
                            reader.ReadLine();

                            // Rows must be read in exactly the order the writer below emits them;
                            // any other order would put each value under the wrong parameter.
                            t3_frontWing = reader.ReadLine().Split(';');
                            t3_rearWing = reader.ReadLine().Split(';');
                            t3_onThrottle = reader.ReadLine().Split(';');
                            t3_offThrottle = reader.ReadLine().Split(';');

                            t3_frontCamb = reader.ReadLine().Split(';');                            t3_rearCamb = reader.ReadLine().Split(';');
                            t3_frontToe = reader.ReadLine().Split(';');                             t3_rearToe = reader.ReadLine().Split(';');

                            t3_frontSusp = reader.ReadLine().Split(';');                            t3_rearSusp = reader.ReadLine().Split(';');
                            t3_frontARB = reader.ReadLine().Split(';');                             t3_rearARB = reader.ReadLine().Split(';');
                            t3_frontHeight = reader.ReadLine().Split(';');                          t3_rearHeight = reader.ReadLine().Split(';');

                            t3_brakePress = reader.ReadLine().Split(';');
                            t3_brakeBias = reader.ReadLine().Split(';');
                            t3_FRP = reader.ReadLine().Split(';');
                            t3_FLP = reader.ReadLine().Split(';');
                            t3_RRP = reader.ReadLine().Split(';');
                            t3_RLP = reader.ReadLine().Split(';');

                            t3_ballast = reader.ReadLine().Split(';');
                            t3_fuelLoad = reader.ReadLine().Split(';');

                            int tempInt = 0;

                            // If the first setup's fuel load parses as an integer, the next line
                            // is read as the comment row. Otherwise the row just read is taken as
                            // the comment row: its fields move to t3_comments and every fuel load
                            // becomes "0".
                            if (int.TryParse(t3_fuelLoad[1], out tempInt))
                                t3_comments = reader.ReadLine().Split(';');
                            else
                            {
                                for (int i = 0; i < t3_ballast.Count(); i++)
                                {
                                    t3_comments[i] = t3_fuelLoad[i];
                                    t3_fuelLoad[i] = "0";
                                }
                            }
                        }
                        file.Close();
                        Console.WriteLine("File closed");
                    }
                    catch
                    {
                        // A read failure stops the export, so the saved setups are not overwritten
                        // with whatever was read before the failure.
                        MessageBox.Show("Can't read file. " + myPath + " Is it corrupt? Please delete it and try again");
                        return;
                    }
                }

                using StreamWriter outputFile = new StreamWriter(myPath);                      // write to csv file

                // Builds a date-and-time stamp. In " 00:" the space and colon are literal
                // characters, so hour 9 and minute 7 give " 09:" and "07", and the stamp ends in "
                // 09:07".
                string t3_date = DateTime.Now.ToString("dd.MM.yyyy") + DateTime.Now.Hour.ToString(" 00:") + DateTime.Now.Minute.ToString("00");
                // The first output line is the track name, which is the line the reader echoes and
                // then passes over.
                string str = MainWindow.mTrack[(int)MainWindow.m_trackId];
                outputFile.WriteLine(str);

                string t3_No_tmp = "";
                string t3_Name_tmp = "";
                string t3_Date_tmp = "";
                string str_frontWingAero = "";
                string str_rearWingAero = "";
                string str_onThrottle = "";
                string str_offThrottle = "";
                string str_frontCamber = "";
                string str_rearCamber = "";
                string str_frontToe = "";
                string str_rearToe = "";
                string str_frontSusp = "";
                string str_rearSusp = "";
                string str_frontArb = "";
                string str_rearArb = "";
                string str_frontHeight = "";
                string str_rearHeight = "";
                string str_brakePressure = "";
                string str_brakeBias = "";
                string str_FRP = "";
                string str_FLP = "";
                string str_RRP = "";
                string str_RLP = "";
                string str_ballast = "";
                string str_fuelLoad = "";
                string str_comment1 = "";

                // Rebuilds every row from the stored columns. It reads index i + 1 to skip the
                // label in column 0 and follows each value with ';', so with two stored setups
                // t3_No_tmp becomes "1;2;".
                for (int i = 0; i < maxColumns; i++)
                {
                    t3_No_tmp = t3_No_tmp + ((i + 1).ToString()) + ";";
                    t3_Name_tmp =  t3_Name_tmp + t3_Name[(i + 1)] + ";";
                    t3_Date_tmp = t3_Date_tmp +  t3_Date[i + 1] + ";";

                    str_frontWingAero =      str_frontWingAero + t3_frontWing[i + 1] + ";";
                    str_rearWingAero =       str_rearWingAero +  t3_rearWing[i + 1] + ";";
                    str_onThrottle =         str_onThrottle + t3_onThrottle[i + 1] + ";";
                    str_offThrottle =        str_offThrottle +  t3_offThrottle[i + 1] + ";";

                    str_frontCamber =        str_frontCamber + t3_frontCamb[i + 1] + ";";
                    str_rearCamber =         str_rearCamber + t3_rearCamb[i + 1] + ";";
                    str_frontToe =           str_frontToe + t3_frontToe[i + 1] + ";";
                    str_rearToe =            str_rearToe +  t3_rearToe[i + 1] + ";";

                    str_frontSusp =          str_frontSusp +  t3_frontSusp[i + 1] + ";";
                    str_rearSusp =           str_rearSusp +  t3_rearSusp[i + 1] + ";";
                    str_frontArb =           str_frontArb +  t3_frontARB[i + 1] + ";";
                    str_rearArb =            str_rearArb +  t3_rearARB[i + 1] + ";";
                    str_frontHeight =        str_frontHeight +  t3_frontHeight[i + 1] + ";";
                    str_rearHeight =         str_rearHeight +  t3_rearHeight[i + 1] + ";";

                    str_brakePressure =      str_brakePressure +  t3_brakePress[i + 1] + ";";
                    str_brakeBias =          str_brakeBias +  t3_brakeBias[i + 1] + ";";
                    str_FRP =                str_FRP +  t3_FRP[i + 1] + ";";
                    str_FLP =                str_FLP + t3_FLP[i + 1] + ";";
                    str_RRP =                str_RRP +  t3_RRP[i + 1] + ";";
                    str_RLP =                str_RLP + t3_RLP[i + 1] + ";";

                    str_ballast =            str_ballast +  t3_ballast[i + 1] + ";";
                    str_fuelLoad =           str_fuelLoad +  t3_fuelLoad[i + 1] + ";";

                    str_comment1 =           str_comment1 + t3_comments[i + 1] + ";";

                }

                // The new setup is added without a trailing ';', so each row ends with exactly
                // maxColumns + 1 values and the next export counts its columns correctly. The new
                // setup's number is maxColumns + 1.
                str = "Setup No;" +                      t3_No_tmp + (maxColumns + 1).ToString();                  outputFile.WriteLine(str);
                str = "Setup Name;" +                    t3_Name_tmp + MainWindow.setupName;                       outputFile.WriteLine(str);
                str = "Date; " +                         t3_Date_tmp + t3_date;                                    outputFile.WriteLine(str);
                str = ";";                                                                                         outputFile.WriteLine(str);
                
                // Every current value comes from the per-car arrays at m_playerCarIndex, so the
                // exported column is the player's car.
                str = "Front Wing Aero;" +               str_frontWingAero + MainWindow.frontWing[(int)MainWindow.m_playerCarIndex].ToString();
                                                                                                                   outputFile.WriteLine(str);
                str = "Rear Wing Aero;" +                str_rearWingAero + MainWindow.rearWing[(int)MainWindow.m_playerCarIndex].ToString();
                                                                                                                   outputFile.WriteLine(str);
                str = "Differential Adjustment On Throttle;" + str_onThrottle + MainWindow.onThrottle[(int)MainWindow.m_playerCarIndex].ToString();
                                                                                                                   outputFile.WriteLine(str);
                str = "Differential Adjustment Off Throttle;" + str_offThrottle + MainWindow.offThrottle[(int)MainWindow.m_playerCarIndex].ToString();
                                                                                                                   outputFile.WriteLine(str);
                // Camber and toe values are written with two decimal places.
                str = "Front Camber;" +                  str_frontCamber + MainWindow.frontCamber[(int)MainWindow.m_playerCarIndex].ToString("##.00");
                                                                                                                   outputFile.WriteLine(str);
                str = "Rear Camber;" +                   str_rearCamber + MainWindow.rearCamber[(int)MainWindow.m_playerCarIndex].ToString("##.00");
                                                                                                                   outputFile.WriteLine(str);
                str = "Front Toe;" +                     str_frontToe + MainWindow.frontToe[(int)MainWindow.m_playerCarIndex].ToString("##.00");
                                                                                                                   outputFile.WriteLine(str);
                str = "Rear Toe;" +                      str_rearToe + MainWindow.rearToe[(int)MainWindow.m_playerCarIndex].ToString("##.00");
                                                                                                                   outputFile.WriteLine(str);
                str = "Front Suspension;" +              str_frontSusp + MainWindow.frontSuspension[(int)MainWindow.m_playerCarIndex].ToString();
                                                                                                                   outputFile.WriteLine(str);
                str = "Rear Suspension;" +               str_rearSusp + MainWindow.rearSuspension[(int)MainWindow.m_playerCarIndex].ToString();
                                                                                                                   outputFile.WriteLine(str);
                str = "Front Anti-Roll Bar;" +           str_frontArb + MainWindow.frontAntiRollBar[(int)MainWindow.m_playerCarIndex].ToString();
                                                                                                                   outputFile.WriteLine(str);
                str = "Rear Anti-Roll Bar;" +            str_rearArb + MainWindow.rearAntiRollBar[(int)MainWindow.m_playerCarIndex].ToString();
                                                                                                                   outputFile.WriteLine(str);
                str = "Front Ride Height;" +             str_frontHeight + MainWindow.frontSuspensionHeight[(int)MainWindow.m_playerCarIndex].ToString();
                                                                                                                   outputFile.WriteLine(str);
                str = "Rear Ride Height;" +              str_rearHeight + MainWindow.rearSuspensionHeight[(int)MainWindow.m_playerCarIndex].ToString();
                                                                                                                   outputFile.WriteLine(str);
                str = "Brake Pressure;" +                str_brakePressure + MainWindow.brakePressure[(int)MainWindow.m_playerCarIndex].ToString();
                                                                                                                   outputFile.WriteLine(str);
                str = "Front Brake Bias;" +              str_brakeBias + MainWindow.brakeBias[(int)MainWindow.m_playerCarIndex].ToString();
                                                                                                                   outputFile.WriteLine(str);
                // Tyre pressures are written using TyrePressureFormat, unlike the other rows.
                str = "Front Right Tyre Pressure;" +     str_FRP + MainWindow.frontRightTyrePressure[(int)MainWindow.m_playerCarIndex].ToString(TyrePressureFormat);
                                                                                                                   outputFile.WriteLine(str);
                str = "Front Left Tyre Pressure;" +      str_FLP + MainWindow.frontLeftTyrePressure[(int)MainWindow.m_playerCarIndex].ToString(TyrePressureFormat);
                                                                                                                   outputFile.WriteLine(str);
                str = "Rear Right Tyre Pressure;" +      str_RRP + MainWindow.rearRightTyrePressure[(int)MainWindow.m_playerCarIndex].ToString(TyrePressureFormat);
                                                                                                                   outputFile.WriteLine(str);
                str = "Rear Left Tyre Pressure;" +       str_RLP + MainWindow.rearLeftTyrePressure[(int)MainWindow.m_playerCarIndex].ToString(TyrePressureFormat);
                                                                                                                   outputFile.WriteLine(str);
                str = "Ballast;" +                       str_ballast + MainWindow.ballast[(int)MainWindow.m_playerCarIndex].ToString();
                                                                                                                   outputFile.WriteLine(str);
                str = "Fuel Load;" +                     str_fuelLoad + MainWindow.fuelLoad[(int)MainWindow.m_playerCarIndex].ToString();
                                                                                                                   outputFile.WriteLine(str);

                // merge comments
                str = ";" +                              str_comment1 + Regex.Replace(tb_setupComment.Text, @"\t|\n|\r", "");
                                                                                                                   // Tabs and line breaks are removed from the comment
                                                                                                                   // text so that it stays on the single comment line
                                                                                                                   // the reader takes back in; text after a break would
                                                                                                                   // land on lines the reader never reads.
                                                                                                                   outputFile.WriteLine(str);

                // StreamWriter(path) replaces any existing file, which is why every older column
                // was read and written out again above.
                outputFile.Close();
                MessageBox.Show("Export to " + myPath + ".");
            }
            catch
            {
                // Any failure during preparation or writing, such as the file being locked by
                // another program, ends up here and only shows a message.
                MessageBox.Show("Can't write file. " + myPath + " Is it open somewhere?");
            }
        }



        /// <summary>
        /// Opens the setup folder in Explorer on click; if the folder is missing, only a message is
        /// shown.
        /// </summary>
        private void lb_SetupPath_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (Directory.Exists(MainWindow.pathSetupString))
            {
                Process.Start(new ProcessStartInfo() { FileName = "explorer.exe", Arguments = MainWindow.pathSetupString });
            }
            else MessageBox.Show(MainWindow.pathSetupString + " Directory does not exist!");
        }



        /// <summary>
        /// Lets the user pick a measurement file, starting in pathMeasString, and loads it with
        /// LoadMeasurement. The dialog's FileName is already a full path, and Path.Combine returns
        /// its second argument unchanged when that argument is rooted, so myPath is the selected
        /// file.
        /// </summary>
        private void UpdateTelemetry(object sender, RoutedEventArgs e)                  // UPDATE GRAPH 1
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.InitialDirectory = MainWindow.pathMeasString;
                openFileDialog.Filter = @"*.*|*.*";
            if (openFileDialog.ShowDialog() == true)
            {
                string filename = openFileDialog.FileName;
                string myPath = Path.Combine(MainWindow.pathMeasString, filename);
                LoadMeasurement(myPath);
            }
#pragma warning disable CS0618 // Type or member is obsolete
            // The four diagram refreshes run even when the dialog is cancelled, redrawing whatever
            // measurement is already loaded.
            updateDiagram();
#pragma warning restore CS0618 // Type or member is obsolete
            updateDiagram1();
            updateDiagram2();
            updateDiagram3();
            // Restores the first scenario combo's selection from telemetryScenariosSelection1
            // after the redraw.
            cmd_TelemetryScenario1.SelectedIndex = telemetryScenariosSelection1;
        }
    }
}
