/*
 * Event handlers for a WPF window that reset performance charts, open a season-save dialog, build
 * rival lap comparisons, load measurement files into chart series, export track data to CSV, reset
 * the player's tyre-wear statistics and take race-control limits from text boxes. Most handlers
 * read or write static fields on MainWindow, such as rivalPlayerIndex, m_playerCarIndex and the
 * best-lap sample arrays. This is how rival selection, lap refresh and the other windows share
 * state. Handlers that fill a LiveCharts series collection call Update on the matching chart
 * afterwards so the new values are drawn. The file-loading handlers call LoadMeasurement first and
 * then read laengeMessung1 and the measurement arrays, expecting them to describe the chosen file.
 */
using F1_2022_24_SharedCode;
using LiveCharts;
using LiveCharts.Wpf;
using MaterialDesignThemes.Wpf;
using MySqlConnector;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TeamTelemetry_F1_2022
{
    public partial class TabWindow : Window
    {
        /// <summary>
        /// A single static dialog instance is shared, so each MenuItem_SaveSeason call shows and
        /// activates the same window rather than creating a new one.
        /// </summary>
        public static FinishSeasonDialog windowSaveSeasonId = new FinishSeasonDialog();

        /// <summary>
        /// These arrays have a fixed capacity of 100000 samples. ConvertTrackData indexes
        /// mR_lapDistance, m_world_x and m_world_z from 0 up to laengeMessung1, so a larger count
        /// would throw IndexOutOfRangeException.
        /// </summary>
        private static double[] mR_lapDistance = new double[100000];
        private static double[] mR_susRR = new double[100000];
        private static double[] mR_susRL = new double[100000];
        public static double[] m_world_x = new double[100000];
        public static double[] m_world_z = new double[100000];

        private static double[] mRd_susRL = new double[100000];

        #region rivalComparison
        /// <summary>
        /// Becomes the ItemsSource of the lap-selection combo box in Cmd_RivalLapSelection_Loaded,
        /// which then selects "Lap Times" at index 0.
        /// </summary>
        public static List<string> rivalLapSelection = new List<string>() { "Lap Times", "Fastest Lap" };
        #endregion rivalComparison

        /// <summary>
        /// Empties both series of the GPU usage, GPU power, CPU usage and FPS collections and all
        /// four temperature/fan series, then asks each of the five charts to update so the empty
        /// series are drawn. The Count checks only skip Clear on series that are already empty.
        /// </summary>
        private void Click_Clear(object sender, RoutedEventArgs e)
        {
            if (SeriesCollectionGPUUsage[0].Values.Count > 0) { SeriesCollectionGPUUsage[0].Values.Clear(); }
            if (SeriesCollectionGPUPower[0].Values.Count > 0) { SeriesCollectionGPUPower[0].Values.Clear(); }
            if (SeriesCollectionCPUUsage[0].Values.Count > 0) { SeriesCollectionCPUUsage[0].Values.Clear(); }
            if (SeriesCollectionFPS[0].Values.Count > 0) { SeriesCollectionFPS[0].Values.Clear(); }
            if (SeriesCollectionGPUUsage[1].Values.Count > 0) { SeriesCollectionGPUUsage[1].Values.Clear(); }
            if (SeriesCollectionGPUPower[1].Values.Count > 0) { SeriesCollectionGPUPower[1].Values.Clear(); }
            if (SeriesCollectionCPUUsage[1].Values.Count > 0) { SeriesCollectionCPUUsage[1].Values.Clear(); }
            if (SeriesCollectionFPS[1].Values.Count > 0) { SeriesCollectionFPS[1].Values.Clear(); }
            if (SeriesCollectionTempFan[0].Values.Count > 0) { SeriesCollectionTempFan[0].Values.Clear(); }
            if (SeriesCollectionTempFan[1].Values.Count > 0) { SeriesCollectionTempFan[1].Values.Clear(); }
            if (SeriesCollectionTempFan[2].Values.Count > 0) { SeriesCollectionTempFan[2].Values.Clear(); }
            if (SeriesCollectionTempFan[3].Values.Count > 0) { SeriesCollectionTempFan[3].Values.Clear(); }

            chart_CPUUsage.Update(false, false);
            chart_GPUUsage.Update(false, false);
            chart_GPUPower.Update(false, false);
            chart_FPS.Update(false, false);
            chart_TempFan.Update(false, false);
        }

        private void MenuItem_SaveSeason(object sender, RoutedEventArgs e)
        {
            // sessionIdSelected is overwritten on each pass, so with several selected rows it ends
            // up holding the last row's SeasonId. With no selection it keeps its previous value.
            foreach (CareerHistory item in selectedCareerItems)
            {
                System.Console.WriteLine(item.SeasonId);
                sessionIdSelected = item.SeasonId.ToString();
            }
            windowSaveSeasonId.Show();
            windowSaveSeasonId.Activate();
        }
        private void TabRacePrep_RefreshButton_Click(object sender, RoutedEventArgs e)
        {
            // The refresh button only re-runs UpdateRacePrep; it does not clear the race-prep data
            // first.
            UpdateRacePrep();
        }

        private void WarningsCheckBox_Unchecked(object sender, RoutedEventArgs e)
        {
            // Unchecking and checking only flip the shared MainWindow.pWarningsFilter flag;
            // whatever reads that flag applies the filter.
            MainWindow.pWarningsFilter = false;
        }

        private void WarningsCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            MainWindow.pWarningsFilter = true;
        }

        #region RivalComparison 

        // Rival Selection 
        private void Cmd_RivalSelection_Loaded(object sender, RoutedEventArgs e)
        {
            // Selecting the first entry on load gives rivalPlayerIndex a defined value before the
            // user picks a rival.
            cmd_RivalSelection.SelectedIndex = 0;
        }

        private void Cmd_Rival_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when nothing is selected, for example while the item source is
            // being replaced; the rival then falls back to index 1. Otherwise the list position is
            // used directly, so picking the third entry sets rivalPlayerIndex to 2.
            if (cmd_RivalSelection.SelectedIndex == -1)
            {
                MainWindow.rivalPlayerIndex = 1;
            }
            else
            {
                MainWindow.rivalPlayerIndex = cmd_RivalSelection.SelectedIndex;
            }
        }

        private void Cmd_RivalLapSelection_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as ComboBox).ItemsSource = rivalLapSelection;
            cmd_RivalLapSelection.SelectedIndex = 0;
        }

        /// <summary>
        /// SelectedValuePath is set to Idx, but the selection handlers read SelectedIndex, not
        /// SelectedValue. The position of an entry in RivalNameItems is therefore what becomes the
        /// car index.
        /// </summary>
        private void cmd_RivalSelection_Loaded_1(object sender, RoutedEventArgs e)
        {
            cmd_RivalSelection.ItemsSource = MainWindow.RivalNameItems;
            cmd_RivalSelection.DisplayMemberPath = "Name";
            cmd_RivalSelection.SelectedValuePath = "Idx";
            Cmd_RivalSelection_Loaded(sender, e);
        }

        /// <summary>
        /// Changing the lap mode does not use the lap combo's own selection. It re-applies the
        /// rival combo's index with the same -1 fallback to 1.
        /// </summary>
        private void cmd_RivalLapSelection_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            if (cmd_RivalSelection.SelectedIndex == -1)
            {
                MainWindow.rivalPlayerIndex = 1;
            }
            else
            {
                MainWindow.rivalPlayerIndex = cmd_RivalSelection.SelectedIndex;
            }
        }

        private void btn_RivalLapCompRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Both comparison series are emptied first, so repeated refreshes replace the plot
            // instead of appending to it.
            if (SeriesCollectionRivalComparison[0].Values.Count > 0) { SeriesCollectionRivalComparison[0].Values.Clear(); }
            if (SeriesCollectionRivalComparison[1].Values.Count > 0) { SeriesCollectionRivalComparison[1].Values.Clear(); }
            distanceRival = MainWindow.m_s_zaehlerBestLapTime[MainWindow.rivalPlayerIndex];
            distancePersonal = MainWindow.m_s_zaehlerBestLapTime[(int)MainWindow.m_playerCarIndex];
            // Clamping each sample count to at least 1 keeps the arrays non-empty. It also keeps
            // the index distance - 1 used below at 0 or more when a car has no recorded best lap.
            distanceRival = Math.Max(distanceRival, 1);
            distancePersonal = Math.Max(distancePersonal, 1);
            double[] rTemp = new double[distanceRival];
            double[] pTemp = new double[distancePersonal];
            double[] rDistTemp = new double[distanceRival];
            double[] pDistTemp = new double[distancePersonal];
            // Copies the rival's best-lap time and lap-distance samples out of the shared
            // two-dimensional arrays, row rivalPlayerIndex, into one-dimensional arrays for
            // PrepareOptimizer.
            for (int i = 0; i < distanceRival; i++)
            {
                rTemp[i] = MainWindow.m_s_lapBestTime[MainWindow.rivalPlayerIndex, i];
                rDistTemp[i] = MainWindow.m_s_BestLapDistance[MainWindow.rivalPlayerIndex, i];
            }
            for (int i = 0; i < distancePersonal; i++)
            {
                pTemp[i] = MainWindow.m_s_lapBestTime[(int)MainWindow.m_playerCarIndex, i];
                pDistTemp[i] = MainWindow.m_s_BestLapDistance[(int)MainWindow.m_playerCarIndex, i];
            }

            // The last recorded lap-distance sample, truncated to int, is passed as the third
            // argument. This is the distance reached at the end of the stored best lap.
            RLapTime = PrepareOptimizer(rTemp, rDistTemp, (int)MainWindow.m_s_BestLapDistance[MainWindow.rivalPlayerIndex, distanceRival - 1]);
            Console.WriteLine("Rival Distance: " + distance.ToString());
            PLapTime = PrepareOptimizer(pTemp, pDistTemp, (int)MainWindow.m_s_BestLapDistance[(int)MainWindow.m_playerCarIndex, distancePersonal - 1]);
            Console.WriteLine("Personal Distance: " + distance.ToString());

            // Both series are cut to the shorter of the two sample counts so the points line up.
            // For example, with 5230 rival and 5100 player samples, tempMaxLength is 5100 and each
            // loop adds the samples at 0, 10, ..., 5090, which is 510 points per series.
            // Convert.ToInt16 throws OverflowException if the shorter count is above 32767.
            int tempMaxLength = Convert.ToInt16(Math.Min(rTemp.Length, pTemp.Length));
            Console.WriteLine("tempMaxLength: " + tempMaxLength.ToString());
            for (int i = 0; i < tempMaxLength; i += 10)
            {
                SeriesCollectionRivalComparison[0].Values.Add(RLapTime[i]);
            }
            for (int i = 0; i < tempMaxLength; i += 10)
            {
                SeriesCollectionRivalComparison[1].Values.Add(PLapTime[i]);
            }

            chart_RivalComparison.Update(false, false);
        }

        // Load Personal Measurement
        private void btn_PersonalLoadMeasurement_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.InitialDirectory = MainWindow.pathMeasString;
            dlg.Filter = "*.*|*.*";
            if (dlg.ShowDialog() == true)
            {
                string filename = dlg.FileName;
                // OpenFileDialog returns a rooted FileName. Path.Combine then returns that full
                // path unchanged, so the measurement folder prefix only matters for a relative
                // name.
                string path = Path.Combine(MainWindow.pathMeasString, filename);
                LoadMeasurement(path);

            }
            // A cancelled dialog leaves the chart as it is.
            else
            {
                return;
            }
            // Only every tenth sample is plotted, each labelled "A" plus its sample index. With
            // laengeMessung1 = 35, the points are samples 0, 10, 20 and 30, labelled A0, A10, A20
            // and A30. xLabelRival is replaced with these labels.
            List<string> xLab = new List<string>();
            if (SeriesCollectionRivalComparison[0].Values.Count > 0) { SeriesCollectionRivalComparison[0].Values.Clear(); }
            for (int i = 0; i < laengeMessung1; i += 10)
            {
                SeriesCollectionRivalComparison[0].Values.Add(mR_Lap_t[i]);
                xLab.Add("A" + i.ToString());
            }
            xLabelRival = xLab.ToArray();
            chart_RivalComparison.Update(false, false);
        }

        // Load Rival Measurement
        private void btn_RivalLoadMeasurement_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.InitialDirectory = MainWindow.pathMeasString;
            dlg.Filter = "*.*|*.*";
            if (dlg.ShowDialog() == true)
            {
                string filename = dlg.FileName;
                string path = Path.Combine(MainWindow.pathMeasString, filename);
                LoadMeasurement(path);

            }
            else
            {
                return;
            }
            // The rival file goes into series 1 and leaves xLabelRival as it is. The x labels
            // therefore still come from the last personal load.
            if (SeriesCollectionRivalComparison[1].Values.Count > 0) { SeriesCollectionRivalComparison[1].Values.Clear(); }
            for (int i = 0; i < laengeMessung1; i += 10)
            {
                SeriesCollectionRivalComparison[1].Values.Add(mR_Lap_t[i]);
            }
            chart_RivalComparison.Update(false, false);
        }

        // Convert Track Data 
        private void ConvertTrackData(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.InitialDirectory = MainWindow.pathMeasString;
            dlg.Filter = "*.*|*.*";
            if (dlg.ShowDialog() == true)
            {
                string filename = dlg.FileName;
                string path = Path.Combine(MainWindow.pathMeasString, filename);
                LoadMeasurement(path);
            }
            // A cancelled dialog writes no file.
            else
            {
                return;
            }
            // Builds a file name such as 20240305_0905_newTrackData.csv from the date and a
            // zero-padded hour and minute. A run at 9:05 gives "0905". Two exports within the same
            // minute get the same name.
            String datum = DateTime.Now.ToString("yyyyMMdd");
            String zeitOnly = DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00");
            String sfile1 = datum + "_" + zeitOnly + "_newTrackData.csv";
            // The assignment inside the call stores the combined full path back into sfile1 before
            // the writer opens it.
            StreamWriter sw1 = new StreamWriter(sfile1 = Path.Combine(MainWindow.pathMeasString, sfile1));
            string tempRecord = "";
            for (int set = 0; set < laengeMessung1; set++)
            {
                // Distance and world X/Z are scaled by 100 and formatted with "#####", which
                // rounds to a whole number with no decimals. For example, 12.3456 becomes 1234.56
                // and is written as "1235". A value of 0 formats as an empty string, and the
                // sector is written as its integer value. Fields are separated by semicolons.
                tempRecord = (100d * mR_lapDistance[set]).ToString("#####")
                    + ";" + (100 * m_world_x[set]).ToString("#####")
                    + ";" + (100 * m_world_z[set]).ToString("#####")
                    + ";" + ((int)mR_sector[set]).ToString();
                // Samples whose world X is exactly 0 are left out of the file, so the row count
                // can be less than laengeMessung1.
                if (m_world_x[set] != 0)
                {
                    sw1.WriteLine(tempRecord);
                }

            }
            // Close flushes the buffered rows to disk; without it the end of the file may be
            // missing.
            sw1.Close();
        }

        /// <summary>
        /// For the player's car index only, sets laps, wear, sum, average, minimum and maximum to
        /// zero for each of the six compounds: hard, medium, soft, inter, wet and super soft. Other
        /// cars' statistics are left as they are.
        /// </summary>
        private void btn_TyreTempReset_Click(object sender, RoutedEventArgs e)
        {
            MainWindow.data_tyreWearHardLaps[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearHardWear[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearHardSum[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearHardAvrg[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearHardMin[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearHardMax[(int)MainWindow.m_playerCarIndex] = 0;

            MainWindow.data_tyreWearMediumLaps[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearMediumWear[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearMediumSum[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearMediumAvrg[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearMediumMin[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearMediumMax[(int)MainWindow.m_playerCarIndex] = 0;

            MainWindow.data_tyreWearSoftLaps[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearSoftWear[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearSoftSum[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearSoftAvrg[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearSoftMin[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearSoftMax[(int)MainWindow.m_playerCarIndex] = 0;

            MainWindow.data_tyreWearInterLaps[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearInterWear[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearInterSum[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearInterAvrg[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearInterMin[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearInterMax[(int)MainWindow.m_playerCarIndex] = 0;

            MainWindow.data_tyreWearWetLaps[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearWetWear[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearWetSum[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearWetAvrg[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearWetMin[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearWetMax[(int)MainWindow.m_playerCarIndex] = 0;

            MainWindow.data_tyreWearSuperSoftLaps[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearSuperSoftWear[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearSuperSoftSum[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearSuperSoftAvrg[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearSuperSoftMin[(int)MainWindow.m_playerCarIndex] = 0;
            MainWindow.data_tyreWearSuperSoftMax[(int)MainWindow.m_playerCarIndex] = 0;
        }

        #endregion RivalComparison



        #region Race Control


        private void tbRaceControlEpmMin_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only whole numbers are accepted. Text such as "2.5", "-" or an empty box fails
            // Int32.TryParse and leaves pRaceControlEpmMin at its previous value, while "12"
            // stores 12.0.
            int na = 0;
            bool success = Int32.TryParse(tbRaceControlEpmMin.Text, out na);
            if (success)
            {
                MainWindow.pRaceControlEpmMin = Convert.ToDouble(na);
            }
        }

        private void tbRaceControlEpmMax_TextChanged(object sender, TextChangedEventArgs e)
        {
            int na = 0;
            // Same rule as the minimum: non-integer text is ignored and a parsed integer is stored
            // as a double in pRaceControlEpmMax.
            bool success = Int32.TryParse(tbRaceControlEpmMax.Text, out na);
            if (success)
            {
                MainWindow.pRaceControlEpmMax = Convert.ToDouble(na);
            }
        }
        private void tbRaceControlAppMin_TextChanged(object sender, TextChangedEventArgs e)
        {
            int na = 0;
            // Same rule as the other limits, applied to pRaceControlAppMin.
            bool success = Int32.TryParse(tbRaceControlAppMin.Text, out na);
            if (success)
            {
                MainWindow.pRaceControlAppMin = Convert.ToDouble(na);
            }
        }

        private void UpdateRaceControlMargins()
        {
        }

        private void tbRaceControlAppMax_TextChanged(object sender, TextChangedEventArgs e)
        {
            int na = 0;
            // Same rule as the other limits, applied to pRaceControlAppMax.
            bool success = Int32.TryParse(tbRaceControlAppMax.Text, out na);
            if (success)
            {
                MainWindow.pRaceControlAppMax = Convert.ToDouble(na);
            }
        }



        #endregion Race Control



        private void tab_info_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The tyre wear and tyre temperature charts are redrawn only when
            // MainWindow.displayTabCycle equals 4. These calls pass true as the second Update
            // argument, unlike the other chart updates in this file.
            if (MainWindow.displayTabCycle == 4)
            {
                myChartTyreWear.Update(false, true);
                myChartTyreTemp.Update(false, true);
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Shows the stored limits in their text boxes when the window loads. A stored value
            // with a fraction, such as 2.5, would appear as text that the integer parse in the
            // TextChanged handlers rejects.
            tbRaceControlEpmMin.Text = MainWindow.pRaceControlEpmMin.ToString();
            tbRaceControlEpmMax.Text = MainWindow.pRaceControlEpmMax.ToString();
            tbRaceControlAppMin.Text = MainWindow.pRaceControlAppMin.ToString();
            tbRaceControlAppMax.Text = MainWindow.pRaceControlAppMax.ToString();
        }
    }

    /// <summary>
    /// A row holding a driver's position, name and top speed. The speed is kept both as text in
    /// topSpeed and as a float in topSpeedSort.
    /// </summary>
    public class TopSpeed
    {
        public int DriverPos { get; set; }
        public string DriverName { get; set; }
        public string topSpeed { get; set; }
        public float topSpeedSort { get; set; }
    }

    /// <summary>
    /// A forecast row whose five values, from session type to air temperature, are all stored as
    /// strings.
    /// </summary>
    public class WeatherForecast
    {
        public string SessionType { get; set; }
        public string TimeOffset { get; set; }
        public string Weather { get; set; }
        public string TrackTemperature { get; set; }
        public string AirTemperature { get; set; }
    }

}
