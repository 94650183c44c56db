/*
 * Loads two benchmark CSV recordings into side-by-side charts and Max/Avg/Min labels, and handles
 * the career-history context menu and season filter. Each load handler passes the chosen file to
 * LoadBenchmark1 or LoadBenchmark2, then reads the mB1_ or mB2_ arrays up to benchmarkCounter1 or
 * benchmarkCounter2. It clears that benchmark's chart series, refills them and computes statistics
 * in one pass per metric. Benchmark 1 writes to series index 0 (and temperature index 2),
 * benchmark 2 to index 1 (and 3), so both can be shown at once. The career handlers build SELECT
 * statements on the Career table for CareerDatabaseLoad, and the season combo box maps names from
 * CareerSeasonIDTable.csv back to ids through MainWindow.CareerSessionIdTable.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;
using System.Windows.Input;
using System.Data.SQLite;
using LiveCharts;
using LiveCharts.Wpf;
using LiveCharts.Defaults;
using System.Linq;
using System.Windows.Media.Effects;
using System.Data.Common;
using System.Windows.Input.Manipulations;
using static System.Net.Mime.MediaTypeNames;

namespace TeamTelemetry_F1_2022
{
    public partial class TabWindow : Window
    {
        #region Benchmark
        /// <summary>
        /// Shows an open dialog for a CSV file, hands the path to LoadBenchmark1, then rebuilds
        /// every benchmark-1 series and statistics label from the mB1_ arrays. Each metric uses one
        /// loop that tracks max, min and a running sum, and each average is that sum divided by
        /// benchmarkCounter1.
        /// </summary>
        private void Click_LoadBench1(object sender, RoutedEventArgs e)
        {
            var tempBenchmarkFile1 = new Microsoft.Win32.OpenFileDialog();
            // The filter pairs a display text with a pattern, both *.csv here, so only CSV files
            // are listed.
            tempBenchmarkFile1.Filter = "*.csv|*.csv";

            // %userprofile% is expanded to the current user's profile folder, and the dialog opens
            // in the CN folder below AppData\Local.
            var benchmarkDir = Environment.ExpandEnvironmentVariables(@"%userprofile%\AppData\Local\AMD\CN");
            tempBenchmarkFile1.InitialDirectory = benchmarkDir;
            tempBenchmarkFile1.Filter = "*.csv|*.csv";

            if (tempBenchmarkFile1.ShowDialog() == true)
            {
                string tempBenchmarkName1 = tempBenchmarkFile1.FileName;
                // The dialog's FileName is already a full path, and Path.Combine returns the
                // second argument unchanged when it is rooted, so the label shows the picked file
                // wherever it lives.
                string tempBenchmarkPath1 = Path.Combine(benchmarkDir, tempBenchmarkName1);
                lb_benchmarkFile1.Content = tempBenchmarkPath1;   //Speicherpfad+Dateiname

                // The chart reset and statistics below read the mB1_ arrays and benchmarkCounter1
                // only after this call returns.
                LoadBenchmark1(tempBenchmarkPath1);
            }
            // A cancelled dialog leaves the charts and labels as they are.
            else
            {
                return;
            }

            #region Reset 
            // Only the benchmark-1 series are cleared (index 0, and 2 for the second temperature),
            // so benchmark 2 on indices 1 and 3 stays on the charts. Without the clear, loading
            // another file would append its samples after the previous ones.
            if (SeriesCollectionGPUUsage[0].Values.Count > 0)
            {
                SeriesCollectionGPUUsage[0].Values.Clear();
            }

            if (SeriesCollectionGPUPower[0].Values.Count > 0)
            {
                SeriesCollectionGPUPower[0].Values.Clear();
            }

            if (SeriesCollectionCPUUsage[0].Values.Count > 0)
            {
                SeriesCollectionCPUUsage[0].Values.Clear();
            }

            if (SeriesCollectionFPS[0].Values.Count > 0)
            {
                SeriesCollectionFPS[0].Values.Clear();
            }

            if (SeriesCollectionTempFan[0].Values.Count > 0)
            {
                SeriesCollectionTempFan[0].Values.Clear();
            }

            if (SeriesCollectionTempFan[2].Values.Count > 0)
            {
                SeriesCollectionTempFan[2].Values.Clear();
            }
            #endregion
            #region GPU Load
            // Start values for the running max and min: any sample above 0 replaces the max and
            // any sample below 999 replaces the min. If benchmarkCounter1 is 0 the loop never
            // runs, so the labels show Max 0 and Min 999.
            double T4max = 0.0;                                                                                        //zur bestimmung Max
            double T4avgSum = 0.0;                                                                                     //zur bestimmung avg
            double T4min = 999.0;                                                                                      //zur bestimmung min
            // Counts GPU samples strictly above 95, used for the share shown in lb_b1GPU95.
            int T4high = 0;


            // One pass plots each sample and updates max, min, sum and the over-95 count; array
            // entries beyond benchmarkCounter1 are not read.
            for (int i = 0; i < benchmarkCounter1; i++)
            {
                SeriesCollectionGPUUsage[0].Values.Add(mB1_GPU[i]);    // store value

                if (mB1_GPU[i] > T4max)
                    T4max = mB1_GPU[i];
                if (mB1_GPU[i] < T4min)
                    T4min = mB1_GPU[i];

                T4avgSum += mB1_GPU[i];        // calculate avg

                if (mB1_GPU[i] > 95.0)
                    T4high++;
            }

            lb_b1GPUmax.Content = ("Max: " + (T4max) + " %");
            // The max label turns red when the peak is above 95 or below 80, and is white only
            // from 80 to 95 inclusive: a peak of 97 or 70 is red, 88 is white.
            if (T4max > 95.0)
            { lb_b1GPUmax.Foreground = Brushes.Red; }
            else if (T4max < 80.0)
            { lb_b1GPUmax.Foreground = Brushes.Red; }
            else
            { lb_b1GPUmax.Foreground = Brushes.White; }

            // Format "0" rounds the mean to a whole number; for example a sum of 2000 over 24
            // samples is 83.33 and prints as 83 %.
            lb_b1GPUavg.Content = ("Avg: " + (T4avgSum / benchmarkCounter1).ToString("0") + " %");
            lb_b1GPUmin.Content = ("Min: " + (T4min) + " %");
            // Share of samples above 95 in percent with two decimals: 30 of 120 samples gives 0.25
            // * 100 = 25.00 %. Both operands are cast to double so the division keeps its
            // fraction.
            lb_b1GPU95.Content = (">95%: " + (((double)T4high / (double)benchmarkCounter1) * 100.00).ToString("0.00") + " %");

            // A fixed Y range of 0 to 110 leaves room above a 100 % reading.
            chart_GPUUsage.AxisY[0].MaxValue = 110;
            chart_GPUUsage.AxisY[0].MinValue = 0;

            #endregion
            #region GPU Power
            // The same accumulators serve every metric, so each block resets them to their start
            // values before its loop.
            T4max = 0.0;                                                                                        //zur bestimmung Max
            T4avgSum = 0.0;                                                                                     //zur bestimmung avg
            T4min = 999.0;                                                                                      //zur bestimmung min
            for (int i = 0; i < benchmarkCounter1; i++)
            {
                SeriesCollectionGPUPower[0].Values.Add(mB1_GPUPower[i]);    // store value

                if (mB1_GPUPower[i] > T4max)
                    T4max = mB1_GPUPower[i];
                if (mB1_GPUPower[i] < T4min)
                    T4min = mB1_GPUPower[i];

                T4avgSum += mB1_GPUPower[i];        // calculate avg

            }

            // Max and min are concatenated without a format string, so they print with whatever
            // decimals the sample holds, while the average is rounded.
            lb_b1PowerMax.Content = ("Max: " + (T4max) + " W");
            lb_b1PowerAvg.Content = ("Avg: " + (T4avgSum / benchmarkCounter1).ToString("0") + " W");
            lb_b1PowerMin.Content = ("Min: " + (T4min) + " W");

            // Only the lower bound is fixed here; no MaxValue is set for the power chart.
            chart_GPUPower.AxisY[0].MinValue = 0;
            #endregion
            #region CPU Usage
            T4max = 0.0;                                                                                        //zur bestimmung Max
            T4avgSum = 0.0;                                                                                     //zur bestimmung avg
            T4min = 999.9;                                                                                      //zur bestimmung min
            for (int i = 0; i < benchmarkCounter1; i++)
            {
                SeriesCollectionCPUUsage[0].Values.Add(mB1_CPUUsage[i]);    // store value

                if (mB1_CPUUsage[i] > T4max)
                    T4max = mB1_CPUUsage[i];
                if (mB1_CPUUsage[i] < T4min)
                    T4min = mB1_CPUUsage[i];

                T4avgSum += mB1_CPUUsage[i];        // calculate avg

            }

            // All three CPU labels are rounded with "0", unlike the GPU max and min labels.
            lb_b1CPUMax.Content = ("Max: " + (T4max).ToString("0") + " %");
            lb_b1CPUAvg.Content = ("Avg: " + (T4avgSum / benchmarkCounter1).ToString("0") + " %");
            lb_b1CPUMin.Content = ("Min: " + (T4min).ToString("0") + " %");

            chart_CPUUsage.AxisY[0].MaxValue = 110;
            chart_CPUUsage.AxisY[0].MinValue = 0;
            #endregion
            #region FPS
            T4max = 0.0;                                                                                        //zur bestimmung Max
            T4avgSum = 0.0;                                                                                     //zur bestimmung avg
            T4min = 999.0;                                                                                      //zur bestimmung min
            for (int i = 0; i < benchmarkCounter1; i++)
            {
                SeriesCollectionFPS[0].Values.Add(mB1_FPS[i]);    // store value

                if (mB1_FPS[i] > T4max)
                    T4max = mB1_FPS[i];
                if (mB1_FPS[i] < T4min)
                    T4min = mB1_FPS[i];

                T4avgSum += mB1_FPS[i];        // calculate avg
            }

            lb_b1FPSMax.Content = ("Max: " + (T4max).ToString("0"));
            lb_b1FPSAvg.Content = ("Avg: " + (T4avgSum / benchmarkCounter1).ToString("0"));
            lb_b1FPSMin.Content = ("Min: " + (T4min).ToString("0"));

            chart_FPS.AxisY[0].MinValue = 0;
            #endregion
            #region Temp / Fan
            // A second set of accumulators, suffixed H, tracks mB1_GPUTempH in the same loop as
            // mB1_GPUTemp.
            double T4maxH = 0.0;                                                                                        //zur bestimmung Max
            double T4avgSumH = 0.0;                                                                                     //zur bestimmung avg
            double T4minH = 999.0;                                                                                      //zur bestimmung min

            T4max = 0.0;                                                                                        //zur bestimmung Max
            T4avgSum = 0.0;                                                                                     //zur bestimmung avg
            T4min = 999.0;                                                                                      //zur bestimmung min
            for (int i = 0; i < benchmarkCounter1; i++)
            {
                // Benchmark 1's two temperature series go to indices 0 and 2 of the same chart
                // collection.
                SeriesCollectionTempFan[0].Values.Add(mB1_GPUTemp[i]);    // store value
                SeriesCollectionTempFan[2].Values.Add(mB1_GPUTempH[i]);    // store value

                if (mB1_GPUTemp[i] > T4max)
                    T4max = mB1_GPUTemp[i];
                if (mB1_GPUTemp[i] < T4min)
                    T4min = mB1_GPUTemp[i];

                T4avgSum += mB1_GPUTemp[i];        // calculate avg

                if (mB1_GPUTempH[i] > T4maxH)
                    T4maxH = mB1_GPUTempH[i];
                if (mB1_GPUTempH[i] < T4minH)
                    T4minH = mB1_GPUTempH[i];

                T4avgSumH += mB1_GPUTempH[i];        // calculate avg
            }

            lb_b1TempMax.Content = ("Max: " + (T4max).ToString("0"));
            lb_b1TempAvg.Content = ("Avg: " + (T4avgSum / benchmarkCounter1).ToString("0"));
            lb_b1TempMin.Content = ("Min: " + (T4min).ToString("0"));

            lb_b1TempHMax.Content = ("Max: " + (T4maxH).ToString("0"));
            lb_b1TempHAvg.Content = ("Avg: " + (T4avgSumH / benchmarkCounter1).ToString("0"));
            lb_b1TempHMin.Content = ("Min: " + (T4minH).ToString("0"));

            // The axis spans the temperature series of both benchmarks, with 10 above the highest
            // and 20 below the lowest. For example, maxima 85 and 98 with minima 40 and 45 give
            // 30 to 108.
            var temps = SeriesCollectionTempFan.SelectMany(s => s.Values.Cast<double>()).DefaultIfEmpty(0);
            // DefaultIfEmpty(0) keeps Max and Min from throwing when every temperature series is
            // empty; the axis then runs from -20 to 10.
            chart_TempFan.AxisY[0].MaxValue = temps.Max() + 10;
            chart_TempFan.AxisY[0].MinValue = temps.Min() - 20;
            #endregion
        }
        /// <summary>
        /// Counterpart of Click_LoadBench1 for the second benchmark: same dialog and statistics,
        /// but it reads the mB2_ arrays up to benchmarkCounter2 and writes to series index 1 (and 3
        /// for the second temperature) and the lb_b2 labels. Of the axis bounds it sets only the
        /// temperature axis.
        /// </summary>
        private void Click_LoadBench2(object sender, RoutedEventArgs e)
        {
            var tempBenchmarkFile2 = new Microsoft.Win32.OpenFileDialog();
            tempBenchmarkFile2.Filter = "*.csv|*.csv";

            var benchmarkDir = Environment.ExpandEnvironmentVariables(@"%userprofile%\AppData\Local\AMD\CN");
            tempBenchmarkFile2.InitialDirectory = benchmarkDir;
            tempBenchmarkFile2.Filter = "*.csv|*.csv";

            if (tempBenchmarkFile2.ShowDialog() == true)
            {
                string tempBenchmarkName2 = tempBenchmarkFile2.FileName;
                // As in Click_LoadBench1, Path.Combine returns the dialog's full path unchanged.
                string tempBenchmarkPath2 = Path.Combine(benchmarkDir, tempBenchmarkName2);
                lb_benchmarkFile2.Content = tempBenchmarkPath2;   //Speicherpfad+Dateiname

                LoadBenchmark2(tempBenchmarkPath2);
            }
            else
            {
                return;
            }

            #region Reset 
            // Clears only benchmark 2's series, leaving benchmark 1's on indices 0 and 2 in place.
            if (SeriesCollectionGPUUsage[1].Values.Count > 0)
            {
                SeriesCollectionGPUUsage[1].Values.Clear();
            }

            if (SeriesCollectionGPUPower[1].Values.Count > 0)
            {
                SeriesCollectionGPUPower[1].Values.Clear();
            }

            if (SeriesCollectionCPUUsage[1].Values.Count > 0)
            {
                SeriesCollectionCPUUsage[1].Values.Clear();
            }

            if (SeriesCollectionFPS[1].Values.Count > 0)
            {
                SeriesCollectionFPS[1].Values.Clear();
            }

            if (SeriesCollectionTempFan[1].Values.Count > 0)
            {
                SeriesCollectionTempFan[1].Values.Clear();
            }

            if (SeriesCollectionTempFan[3].Values.Count > 0)
            {
                SeriesCollectionTempFan[3].Values.Clear();
            }

            #endregion
            #region GPU Load
            double T4max = 0.0;                                                                                        //zur bestimmung Max
            double T4avgSum = 0.0;                                                                                     //zur bestimmung avg
            double T4min = 999.0;                                                                                      //zur bestimmung min
            int T4high = 0;

            for (int i = 0; i < benchmarkCounter2; i++)
            {
                SeriesCollectionGPUUsage[1].Values.Add(mB2_GPU[i]);    // store value

                if (mB2_GPU[i] > T4max)
                    T4max = mB2_GPU[i];
                if (mB2_GPU[i] < T4min)
                    T4min = mB2_GPU[i];

                T4avgSum += mB2_GPU[i];        // calculate avg

                if (mB2_GPU[i] > 95.0)
                    T4high++;
            }

            lb_b2GPUmax.Content = ("Max: " + (T4max) + " %");
            // Same colouring rule as benchmark 1: red above 95 or below 80, white otherwise.
            if (T4max > 95.0)
            { lb_b2GPUmax.Foreground = Brushes.Red; }
            else if (T4max < 80.0)
            { lb_b2GPUmax.Foreground = Brushes.Red; }
            else
            { lb_b2GPUmax.Foreground = Brushes.White; }

            lb_b2GPUavg.Content = ("Avg: " + (T4avgSum / benchmarkCounter2).ToString("0") + " %");
            lb_b2GPUmin.Content = ("Min: " + (T4min) + " %");
            // Same percentage as for benchmark 1, computed over benchmarkCounter2 samples.
            lb_b2GPU95.Content = (">95%: " + (((double)T4high / (double)benchmarkCounter2) * 100.00).ToString("0.00") + " %");

            #endregion
            #region GPU Power
            T4max = 0.0;                                                                                        //zur bestimmung Max
            T4avgSum = 0.0;                                                                                     //zur bestimmung avg
            T4min = 999.0;                                                                                      //zur bestimmung min
            for (int i = 0; i < benchmarkCounter2; i++)
            {
                SeriesCollectionGPUPower[1].Values.Add(mB2_GPUPower[i]);    // store value

                if (mB2_GPUPower[i] > T4max)
                    T4max = mB2_GPUPower[i];
                if (mB2_GPUPower[i] < T4min)
                    T4min = mB2_GPUPower[i];

                T4avgSum += mB2_GPUPower[i];        // calculate avg

            }

            lb_b2PowerMax.Content = ("Max: " + (T4max) + " W");
            lb_b2PowerAvg.Content = ("Avg: " + (T4avgSum / benchmarkCounter2).ToString("0") + " W");
            lb_b2PowerMin.Content = ("Min: " + (T4min) + " W");

            #endregion
            #region CPU Usage
            T4max = 0.0;                                                                                        //zur bestimmung Max
            T4avgSum = 0.0;                                                                                     //zur bestimmung avg
            T4min = 999.0;                                                                                      //zur bestimmung min
            for (int i = 0; i < benchmarkCounter2; i++)
            {
                SeriesCollectionCPUUsage[1].Values.Add(mB2_CPUUsage[i]);    // store value

                if (mB2_CPUUsage[i] > T4max)
                    T4max = mB2_CPUUsage[i];
                if (mB2_CPUUsage[i] < T4min)
                    T4min = mB2_CPUUsage[i];

                T4avgSum += mB2_CPUUsage[i];        // calculate avg

            }

            lb_b2CPUMax.Content = ("Max: " + (T4max).ToString("0") + " %");
            lb_b2CPUAvg.Content = ("Avg: " + (T4avgSum / benchmarkCounter2).ToString("0") + " %");
            lb_b2CPUMin.Content = ("Min: " + (T4min).ToString("0") + " %");
            #endregion
            #region FPS
            T4max = 0.0;                                                                                        //zur bestimmung Max
            T4avgSum = 0.0;                                                                                     //zur bestimmung avg
            T4min = 999.0;                                                                                      //zur bestimmung min
            for (int i = 0; i < benchmarkCounter2; i++)
            {
                SeriesCollectionFPS[1].Values.Add(mB2_FPS[i]);    // store value

                if (mB2_FPS[i] > T4max)
                    T4max = mB2_FPS[i];
                if (mB2_FPS[i] < T4min)
                    T4min = mB2_FPS[i];

                T4avgSum += mB2_FPS[i];        // calculate avg
            }

            lb_b2FPSMax.Content = ("Max: " + (T4max).ToString("0"));
            lb_b2FPSAvg.Content = ("Avg: " + (T4avgSum / benchmarkCounter2).ToString("0"));
            lb_b2FPSMin.Content = ("Min: " + (T4min).ToString("0"));

            #endregion
            #region Temp / Fan
            // Unlike the other blocks, these accumulators are class members rather than locals, so
            // their last values stay readable after the method returns.
            T2max = 0.0;                                                                                        //zur bestimmung Max
            T2avgSum = 0.0;                                                                                     //zur bestimmung avg
            T2min = 999.0;                                                                                      //zur bestimmung min
            T2maxH = 0.0;                                                            //zur bestimmung Max 
            T2avgSumH = 0.0;                                                            //zur bestimmung avg 
            T2minH = 999.0;                                                            //zur bestimmung min
            for (int i = 0; i < benchmarkCounter2; i++)
            {
                SeriesCollectionTempFan[1].Values.Add(mB2_GPUTemp[i]);    // store value
                // Benchmark 2's second temperature series goes to index 3.
                SeriesCollectionTempFan[3].Values.Add(mB2_GPUTempH[i]);    // store value

                if (mB2_GPUTemp[i] > T2max)
                    T2max = mB2_GPUTemp[i];
                if (mB2_GPUTemp[i] < T2min)
                    T2min = mB2_GPUTemp[i];

                T2avgSum += mB2_GPUTemp[i];        // calculate avg

                if (mB2_GPUTempH[i] > T2maxH)
                    T2maxH = mB2_GPUTempH[i];
                if (mB2_GPUTempH[i] < T2minH)
                    T2minH = mB2_GPUTempH[i];

                T2avgSumH += mB2_GPUTempH[i];        // calculate avg
            }

            lb_b2TempMax.Content = ("Max: " + (T2max).ToString("0"));
            lb_b2TempAvg.Content = ("Avg: " + (T2avgSum / benchmarkCounter2).ToString("0"));
            lb_b2TempMin.Content = ("Min: " + (T2min).ToString("0"));

            lb_b2TempHMax.Content = ("Max: " + (T2maxH).ToString("0"));
            lb_b2TempHAvg.Content = ("Avg: " + (T2avgSumH / benchmarkCounter2).ToString("0"));
            lb_b2TempHMin.Content = ("Min: " + (T2minH).ToString("0"));

            // The same range as Click_LoadBench1 sets, over both benchmarks' temperatures.
            var temps = SeriesCollectionTempFan.SelectMany(s => s.Values.Cast<double>()).DefaultIfEmpty(0);
            // Computed after both of this benchmark's temperature series are filled, so the new
            // samples count toward the range.
            chart_TempFan.AxisY[0].MaxValue = temps.Max() + 10;
            chart_TempFan.AxisY[0].MinValue = temps.Min() - 20;
            #endregion
        }
        #endregion

        #region CareerHistory Contextmenu
        /// <summary>
        /// Reloads the whole Career table, newest Date first, but only when MainWindow.pDatabase is
        /// true; otherwise the click does nothing.
        /// </summary>
        private void MenuItem_ShowAll(object sender, RoutedEventArgs e)
        {
            string selectCareerCommand = "SELECT * FROM Career ORDER BY Date DESC;";
            if (MainWindow.pDatabase)
            { 
                CareerDatabaseLoad(selectCareerCommand); 
            }
        }
        /// <summary>
        /// Builds a SeasonId filter from the selected rows and shows its result through
        /// CareerDatabaseLoad. The loop overwrites sqlCom on every row, so with several rows
        /// selected only the last row's season is shown, and with none CareerDatabaseLoad receives
        /// an empty string. This handler does not check pDatabase.
        /// </summary>
        private void MenuItem_ShowSeason(object sender, RoutedEventArgs e)
        {
            string filterValue = "";
            string sqlCom = "";
            foreach (CareerHistory session in selectedCareerItems)
            {
                // Each single quote is doubled, the SQL escape for a quote inside a string
                // literal, so a value containing a quote stays inside the quoted comparison.
                filterValue = session.SeasonId.ToString().Replace("'", "''");
                MainWindow.Datenbank_Laden();
                // A new command is created from MainWindow.sqlite_conn and stored in the shared
                // static field for every selected row.
                MainWindow.sqlite_cmd = MainWindow.sqlite_conn.CreateCommand();
                sqlCom = "SELECT * FROM Career WHERE SeasonId = '" + filterValue + "' ORDER BY Date DESC;";
                Console.WriteLine(sqlCom);
                MainWindow.sqlite_cmd.CommandText = sqlCom;
                MainWindow.sqlite_cmd.ExecuteNonQuery();
            }
            CareerDatabaseLoad(sqlCom);
        }
        /// <summary>
        /// Same pattern as MenuItem_ShowSeason, filtering on the Track text of the selected rows;
        /// again the last selected row decides the query that is shown.
        /// </summary>
        private void MenuItem_ShowTrack(object sender, RoutedEventArgs e)
        {
            string filterValue = "";
            string sqlCom = "";
            foreach (CareerHistory session in selectedCareerItems)
            {
                // Track is used as a string directly, while the SeasonId and WeekEndId handlers
                // convert their values with ToString before escaping.
                filterValue = session.Track.Replace("'", "''");
                MainWindow.Datenbank_Laden();
                MainWindow.sqlite_cmd = MainWindow.sqlite_conn.CreateCommand();
                sqlCom = "SELECT * FROM Career WHERE Track = '" + filterValue + "' ORDER BY Date DESC;";
                Console.WriteLine(sqlCom);
                MainWindow.sqlite_cmd.CommandText = sqlCom;
                MainWindow.sqlite_cmd.ExecuteNonQuery();
            }
            CareerDatabaseLoad(sqlCom);
        }
        /// <summary>
        /// Same pattern again, filtering on WeekEndId, which is compared as a quoted string.
        /// </summary>
        private void MenuItem_ShowWeekend(object sender, RoutedEventArgs e)
        {
            string filterValue = "";
            string sqlCom = "";
            foreach (CareerHistory session in selectedCareerItems)
            {
                filterValue = session.WeekEndId.ToString().Replace("'", "''");
                MainWindow.Datenbank_Laden();
                MainWindow.sqlite_cmd = MainWindow.sqlite_conn.CreateCommand();
                sqlCom = "SELECT * FROM Career WHERE WeekEndId = '" + filterValue + "' ORDER BY Date DESC;";
                Console.WriteLine(sqlCom);
                MainWindow.sqlite_cmd.CommandText = sqlCom;
                MainWindow.sqlite_cmd.ExecuteNonQuery();
            }
            CareerDatabaseLoad(sqlCom);
        }
        /// <summary>
        /// Asks once for confirmation, deletes each selected row in turn and then reloads the view
        /// with lastSQLCommand, so the list keeps the filter it had. The reload runs whether or not
        /// anything was deleted.
        /// </summary>
        private void MenuItem_DeleteEntry(object sender, RoutedEventArgs e)
        {
            string filterValue = "";
            var tempResult = MessageBox.Show("Do you really want to delete these items?", "Question", MessageBoxButton.YesNo, MessageBoxImage.Question);
            // Only No skips the deletion; with a Yes/No box the other possible answer is Yes.
            if (tempResult != MessageBoxResult.No)
            {
                foreach (CareerHistory session in selectedCareerItems)
                {
                    // The row's Id is the value compared against the Date column below.
                    filterValue = session.Id.ToString();
                    Console.WriteLine("DELETE FROM Career WHERE Date = '" + filterValue + "';");
                    MainWindow.Datenbank_Laden();
                    // A fresh command per row starts with an empty parameter list, so AddWithValue
                    // adds @date exactly once per statement.
                    MainWindow.sqlite_cmd = MainWindow.sqlite_conn.CreateCommand();
                    MainWindow.sqlite_cmd.CommandText = "DELETE FROM Career WHERE Date = @date;";
                    // The value goes in as a parameter rather than into the SQL text, so no quote
                    // escaping is needed here; the console line above only prints a text form.
                    MainWindow.sqlite_cmd.Parameters.AddWithValue("@date", filterValue);
                    MainWindow.sqlite_cmd.ExecuteNonQuery();
                }
            }
            CareerDatabaseLoad(lastSQLCommand);
        }

        /// <summary>
        /// Reads CareerSeasonIDTable.csv from MainWindow.telemetryDirectory, one id;name pair per
        /// line, into MainWindow.CareerSessionIdTable. It is static and touches only static
        /// MainWindow state, so it runs without a window instance.
        /// </summary>
        public static void getSeasonIdTable()
        {
            string filePath = Path.Combine(MainWindow.telemetryDirectory, "CareerSeasonIDTable.csv");
            try
            {
                // FileShare.ReadWrite lets the file be opened even while another handle has it
                // open for writing.
                using (StreamReader sr = new StreamReader(new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite), System.Text.Encoding.Default))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        // Fields are split on ';': field 0 is the key, field 1 the display text,
                        // and further fields are ignored. A line without ';' makes strings[1] out
                        // of range, which throws and ends reading in the catch, keeping the pairs
                        // already added.
                        string[] strings = line.Split(';');
                        Console.WriteLine("{0}:{1}", strings[0], strings[1]);
                        // Duplicate keys keep their first value, so reading the file again on each
                        // combo box load adds only new ids.
                        if (!MainWindow.CareerSessionIdTable.ContainsKey(strings[0]))
                        {
                            MainWindow.CareerSessionIdTable.Add(strings[0], strings[1]);
                        }
                    }
                    sr.Close();
                }
            }
            catch
            {
                // Any failure, such as a missing file or a malformed line, only shows this
                // message; the table keeps whatever it held before.
                MessageBox.Show("Can't read file \n" + filePath);
            }
        }
        /// <summary>
        /// Fills the season combo box with display names. The "*" entry with text "All" is added
        /// before the file is read, so a file line with key "*" is skipped as a duplicate.
        /// </summary>
        private void cmb_CareerSeasonID_Loaded(object sender, RoutedEventArgs e)
        {
            if (!MainWindow.CareerSessionIdTable.ContainsKey("*"))
            {
                MainWindow.CareerSessionIdTable.Add("*", "All");
            }
            getSeasonIdTable();
            // The combo box lists the dictionary's values, not its keys; the selection handler
            // maps a chosen name back to its key.
            List<string> comboboxItems = MainWindow.CareerSessionIdTable.Values.ToList();
            (sender as ComboBox).ItemsSource = comboboxItems;
            // Starts on "All", so Refresh loads every row before a season is picked
            if ((sender as ComboBox).SelectedItem == null) (sender as ComboBox).SelectedItem = "All";
        }
        /// <summary>
        /// Turns the chosen display name back into a season id, stores the matching query in
        /// tempCareerSessionSelection, and loads it only when MainWindow.pDatabase is true.
        /// </summary>
        private void cmb_CareerSessionId_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ComboBox selectedSessionIdType = sender as ComboBox;
            string tempSessionTypeString = selectedSessionIdType.SelectedItem as string;
            // Reverse lookup by value: if two ids share the same display text the first match
            // wins, and if none matches FirstOrDefault returns a default pair whose Key is null.
            string tempSessionId = MainWindow.CareerSessionIdTable.FirstOrDefault(x => x.Value == tempSessionTypeString).Key;
            if (tempSessionId == "*")
            {
                // Key "*" means no filter, the same query text MenuItem_ShowAll uses.
                tempCareerSessionSelection = "SELECT * FROM Career ORDER BY Date DESC;";
            }
            else
            {
                // A null id becomes no text through ?. and string concatenation, giving SeasonId =
                // ''. For id 3 the query reads SELECT * FROM Career WHERE SeasonId = '3' ORDER BY
                // Date DESC;.
                tempCareerSessionSelection = "SELECT * FROM Career WHERE SeasonId = '" + tempSessionId?.Replace("'", "''") + "' ORDER BY Date DESC;";
            }
             if (MainWindow.pDatabase)
            { 
                CareerDatabaseLoad(tempCareerSessionSelection); 
            }
        }
    }
    #endregion
}
