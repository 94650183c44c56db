/*
 * Refreshes the race-preparation, career and top-speed views of the tab window from static fields
 * held on MainWindow. UpdateRacePrep rebuilds two forecast chart pairs and their weather-icon rows
 * from the forecast samples, then places the race-control range markers. When the local database
 * is enabled, it also averages per-lap fuel figures from the Career table and prints fuel
 * estimates. UpdateTab builds one top-speed row for each of the first m_num_cars_calc cars, sorts
 * the rows fastest first and hands them to the list control. Closing the window only hides it and
 * sets MainWindow.pTab to false, so the same instance stays in place for later updates.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using LiveCharts;
using LiveCharts.Wpf;
using MahApps.Metro.IconPacks;
using TeamTelemetry_F1_2022;

namespace TeamTelemetry_F1_2022
{
    public partial class TabWindow
    {
        /// <summary>
        /// Runs after the window has closed: it collapses the window and sets MainWindow.pTab to
        /// false, the same flag Window_Closing clears.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            Visibility = Visibility.Collapsed;
            MainWindow.pTab = false;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Cancelling the close keeps this window instance alive, so it is only hidden and can
            // be shown again instead of being disposed.
            e.Cancel = true;
            Visibility = Visibility.Hidden;
            MainWindow.pTab = false;
        }

        private void Button_UpdateTopSpeed(object sender, RoutedEventArgs e)
        {
            // Rebuilds the top-speed table on demand through UpdateTab.
            UpdateTab();
        }

        public void UpdateTabCareer()
        {
            // These labels are reached through MainWindow.windowTab rather than through this
            // instance, so they update whichever window that static field holds.
            MainWindow.windowTab.lb_seasonId.Content = "Season ID: " + MainWindow.m_seasonLinkIdentifier.ToString();
            MainWindow.windowTab.lb_weekendId.Content = "Weekend ID: " + MainWindow.m_weekendLinkIdentifier.ToString();
            MainWindow.windowTab.lb_sessionId.Content = "Session ID: " + MainWindow.m_sessionLinkIdentifier.ToString();
            MainWindow.windowTab.lb_aiDiff.Content = "AI Difficulty: " + MainWindow.m_aiDifficulty.ToString() + " %";
            // TT_DistanceDriven is divided by 1000 and shown with one decimal, so 12345 becomes
            // "12.3 km".
            MainWindow.windowTab.lb_kmDriven.Content = "Tt Driven km: " + (MainWindow.TT_DistanceDriven / 1000d).ToString("0.0") + " km";
        }

        public void UpdateRacePrep()
        {
            // The weather section runs only when weatherAvailable is true. Otherwise the charts
            // and icons keep what an earlier call drew, while the markers and fuel section below
            // are still refreshed.
            if (MainWindow.weatherAvailable == true)
            {
                // All six series are emptied first because the loops below only append, so a
                // repeated call would otherwise stack a second copy of the forecast onto the
                // charts.
                if (SeriesCollectionRacePrepWeatherInfo1[0].Values.Count > 0)
                    SeriesCollectionRacePrepWeatherInfo1[0].Values.Clear();
                if (SeriesCollectionRacePrepWeatherInfo1[1].Values.Count > 0)
                    SeriesCollectionRacePrepWeatherInfo1[1].Values.Clear();
                if (SeriesCollectionRacePrepWeatherInfo2[0].Values.Count > 0)
                    SeriesCollectionRacePrepWeatherInfo2[0].Values.Clear();
                if (SeriesCollectionRace2PrepWeatherInfo1[0].Values.Count > 0)
                    SeriesCollectionRace2PrepWeatherInfo1[0].Values.Clear();
                if (SeriesCollectionRace2PrepWeatherInfo1[1].Values.Count > 0)
                    SeriesCollectionRace2PrepWeatherInfo1[1].Values.Clear();
                if (SeriesCollectionRace2PrepWeatherInfo2[0].Values.Count > 0)
                    SeriesCollectionRace2PrepWeatherInfo2[0].Values.Clear();

                // Race1 weather
                if (MainWindow.sprintRace == true)
                {
                    // With sprintRace set, the first chart pair is labelled as the sprint and the
                    // second as the main race; otherwise they are the race and a second race.
                    MainWindow.windowTab.grWeatherInfo.Header = "Sprint Weather Forecast";
                    MainWindow.windowTab.grWeather2Info.Header = "Race Weather Forecast";
                }
                else
                {
                    MainWindow.windowTab.grWeatherInfo.Header = "Race Weather Forecast";
                    MainWindow.windowTab.grWeather2Info.Header = "Race2 Weather Forecast";
                }

                // iTemp counts the type-10 samples charted; after the loop it holds that count (0
                // to 9), which sets the icon spacing below.
                int iTemp = 0;
                // The loop scans a fixed 56 entries, so m_weatherForecastSample must hold at least
                // 56 elements or indexing throws.
                for (int i = 0; i < 56; i++)
                {
                    // Only samples of type 10 go into the first chart pair. At most 9 are taken,
                    // matching the 9 icon slots and the 9 LabelsRaceWeather entries written.
                    if (MainWindow.m_weatherForecastSample[i].m_sessionType == 10)
                        if (iTemp < 9)
                        {
                            // Track temperature, air temperature and rain percentage are cast to
                            // double and appended together, so the three series stay the same
                            // length and line up with LabelsRaceWeather.
                            SeriesCollectionRacePrepWeatherInfo1[0].Values.Add((double)MainWindow.m_weatherForecastSample[i].m_trackTemperature); // Temperature 
                            SeriesCollectionRacePrepWeatherInfo1[1].Values.Add((double)MainWindow.m_weatherForecastSample[i].m_airTemperature); // Temperature 
                            SeriesCollectionRacePrepWeatherInfo2[0].Values.Add((double)MainWindow.m_weatherForecastSample[i].m_rainPercentage); // Rainpercentage
                            // The sample's time offset becomes the axis label at the same position
                            // as its chart values.
                            LabelsRaceWeather[iTemp] = MainWindow.m_weatherForecastSample[i].m_timeOffset.ToString();
                            iTemp++;
                            // This clamps iTemp at 9, so it never goes past the last label index
                            // or the icon count used below.
                            if (iTemp >= 9)
                                iTemp = 9;
                        }
                }

                int iTemp2 = 0; // itemp -> iTemp2 because there is still calculation using iTemp for new value placements
                // All nine icons are made transparent first, so slots without a sample in this
                // forecast stay invisible instead of showing an earlier forecast.
                iconRaceWeather0.Foreground = System.Windows.Media.Brushes.Transparent;
                iconRaceWeather1.Foreground = System.Windows.Media.Brushes.Transparent;
                iconRaceWeather2.Foreground = System.Windows.Media.Brushes.Transparent;
                iconRaceWeather3.Foreground = System.Windows.Media.Brushes.Transparent;
                iconRaceWeather4.Foreground = System.Windows.Media.Brushes.Transparent;
                iconRaceWeather5.Foreground = System.Windows.Media.Brushes.Transparent;
                iconRaceWeather6.Foreground = System.Windows.Media.Brushes.Transparent;
                iconRaceWeather7.Foreground = System.Windows.Media.Brushes.Transparent;
                iconRaceWeather8.Foreground = System.Windows.Media.Brushes.Transparent;
                // Position is the left edge of the first icon and yPos the fixed top margin for
                // every icon in the row.
                double Position = 30.0d;
                double yPos = 410;
                // 620 and the Math.Max result are both int, so this is integer division before the
                // value is stored as double. With 9 samples the spacing is 620 / 8 = 77. With 0 or
                // 1 sample the divisor is clamped to 1, so nothing divides by zero.
                double iDistance = 620 / Math.Max(iTemp - 1, 1);

                // This pass walks the same type-10 samples in the same order, so icon slot n lines
                // up with the n-th chart point.
                for (int i = 0; i < 56; i++)
                {
                    if (MainWindow.m_weatherForecastSample[i].m_sessionType == 10)
                    {
                        // Only slots 0 to 8 exist; a tenth or later type-10 sample matches no case
                        // and gets no icon, in line with the nine chart points.
                        switch (iTemp2)
                        {
                            case 0:
                                {
                                    // weatherSelect maps the sample's m_weather value to the
                                    // icon's Kind.
                                    iconRaceWeather0.Kind = MainWindow.weatherSelect(MainWindow.m_weatherForecastSample[i].m_weather);
                                    // iTemp cancels out, so the left margin is Position +
                                    // iDistance * iTemp2: slot 3 with a spacing of 77 sits at 30 +
                                    // 231 = 261.
                                    iconRaceWeather0.Margin = new Thickness(Position + (iDistance * (iTemp - (iTemp - iTemp2))), yPos, 0, 0);
                                    // White makes the slot visible again after the transparent
                                    // reset above.
                                    iconRaceWeather0.Foreground = System.Windows.Media.Brushes.White;
                                    break;
                                }

                            case 1:
                                {
                                    iconRaceWeather1.Kind = MainWindow.weatherSelect(MainWindow.m_weatherForecastSample[i].m_weather);
                                    iconRaceWeather1.Margin = new Thickness(Position + (iDistance * (iTemp - (iTemp - iTemp2))), yPos, 0, 0);
                                    iconRaceWeather1.Foreground = System.Windows.Media.Brushes.White;
                                    break;
                                }

                            case 2:
                                {
                                    iconRaceWeather2.Kind = MainWindow.weatherSelect(MainWindow.m_weatherForecastSample[i].m_weather);
                                    iconRaceWeather2.Margin = new Thickness(Position + (iDistance * (iTemp - (iTemp - iTemp2))), yPos, 0, 0);
                                    iconRaceWeather2.Foreground = System.Windows.Media.Brushes.White;
                                    break;
                                }

                            case 3:
                                {
                                    iconRaceWeather3.Kind = MainWindow.weatherSelect(MainWindow.m_weatherForecastSample[i].m_weather);
                                    iconRaceWeather3.Margin = new Thickness(Position + (iDistance * (iTemp - (iTemp - iTemp2))), yPos, 0, 0);
                                    iconRaceWeather3.Foreground = System.Windows.Media.Brushes.White;
                                    break;
                                }

                            case 4:
                                {
                                    iconRaceWeather4.Kind = MainWindow.weatherSelect(MainWindow.m_weatherForecastSample[i].m_weather);
                                    iconRaceWeather4.Margin = new Thickness(Position + (iDistance * (iTemp - (iTemp - iTemp2))), yPos, 0, 0);
                                    iconRaceWeather4.Foreground = System.Windows.Media.Brushes.White;
                                    break;
                                }

                            case 5:
                                {
                                    iconRaceWeather5.Kind = MainWindow.weatherSelect(MainWindow.m_weatherForecastSample[i].m_weather);
                                    iconRaceWeather5.Margin = new Thickness(Position + (iDistance * (iTemp - (iTemp - iTemp2))), yPos, 0, 0);
                                    iconRaceWeather5.Foreground = System.Windows.Media.Brushes.White;
                                    break;
                                }

                            case 6:
                                {
                                    iconRaceWeather6.Kind = MainWindow.weatherSelect(MainWindow.m_weatherForecastSample[i].m_weather);
                                    iconRaceWeather6.Margin = new Thickness(Position + (iDistance * (iTemp - (iTemp - iTemp2))), yPos, 0, 0);
                                    iconRaceWeather6.Foreground = System.Windows.Media.Brushes.White;
                                    break;
                                }

                            case 7:
                                {
                                    iconRaceWeather7.Kind = MainWindow.weatherSelect(MainWindow.m_weatherForecastSample[i].m_weather);
                                    iconRaceWeather7.Margin = new Thickness(Position + (iDistance * (iTemp - (iTemp - iTemp2))), yPos, 0, 0);
                                    iconRaceWeather7.Foreground = System.Windows.Media.Brushes.White;
                                    break;
                                }

                            case 8:
                                {
                                    iconRaceWeather8.Kind = MainWindow.weatherSelect(MainWindow.m_weatherForecastSample[i].m_weather);
                                    iconRaceWeather8.Margin = new Thickness(Position + (iDistance * (iTemp - (iTemp - iTemp2))), yPos, 0, 0);
                                    iconRaceWeather8.Foreground = System.Windows.Media.Brushes.White;
                                    break;
                                }
                        }

                        // iTemp2 advances for every type-10 sample, so each sample goes to its own
                        // slot and none overwrites an earlier one.
                        iTemp2++;
                    }
                }

                // Asks both first-pass charts to redraw from their refreshed series.
                myRacePrepWeatherInfo1.Update(false, false);
                myRacePrepWeatherInfo2.Update(false, false);

                // Race2
                iTemp = 0;
                // Repeats the same scheme for samples of type 11, filling the Race2 series and
                // LabelsRace2Weather with at most nine points; iTemp was reset just above.
                for (int i = 0; i < 56; i++)
                {
                    if (MainWindow.m_weatherForecastSample[i].m_sessionType == 11)
                        if (iTemp < 9)
                        {
                            SeriesCollectionRace2PrepWeatherInfo1[0].Values.Add((double)MainWindow.m_weatherForecastSample[i].m_trackTemperature); // Temperature 
                            SeriesCollectionRace2PrepWeatherInfo1[1].Values.Add((double)MainWindow.m_weatherForecastSample[i].m_airTemperature); // Temperature 
                            SeriesCollectionRace2PrepWeatherInfo2[0].Values.Add((double)MainWindow.m_weatherForecastSample[i].m_rainPercentage); // Rainpercentage
                            // The second chart pair has its own labels, so the first pass's
                            // offsets and the histograms' LabelsX stay as they are.
                            LabelsRace2Weather[iTemp] = MainWindow.m_weatherForecastSample[i].m_timeOffset.ToString();
                            iTemp++;
                            if (iTemp >= 9)
                                iTemp = 9;
                        }
                }

                // The Race2 icons are hidden first for the same reason as the first row: slots
                // without a type-11 sample must not keep an earlier icon.
                iconRace2Weather0.Foreground = System.Windows.Media.Brushes.Transparent;
                iconRace2Weather1.Foreground = System.Windows.Media.Brushes.Transparent;
                iconRace2Weather2.Foreground = System.Windows.Media.Brushes.Transparent;
                iconRace2Weather3.Foreground = System.Windows.Media.Brushes.Transparent;
                iconRace2Weather4.Foreground = System.Windows.Media.Brushes.Transparent;
                iconRace2Weather5.Foreground = System.Windows.Media.Brushes.Transparent;
                iconRace2Weather6.Foreground = System.Windows.Media.Brushes.Transparent;
                iconRace2Weather7.Foreground = System.Windows.Media.Brushes.Transparent;
                iconRace2Weather8.Foreground = System.Windows.Media.Brushes.Transparent;

                iTemp2 = 0; // itemp -> iTemp2 because there is still calculation using iTemp for new value placements
                Position = 30.0d;
                // The spacing is recomputed from the type-11 count, with the same integer
                // division. yPos is reused, so both icon rows get a top margin of 410.
                iDistance = 620 / Math.Max(iTemp - 1, 1);

                // Walks the type-11 samples again so that icon slot n pairs with the n-th Race2
                // chart point.
                for (int i = 0; i < 56; i++)
                {
                    if (MainWindow.m_weatherForecastSample[i].m_sessionType == 11)
                    {
                        switch (iTemp2)
                        {
                            case 0:
                                {
                                    iconRace2Weather0.Kind = MainWindow.weatherSelect(MainWindow.m_weatherForecastSample[i].m_weather);
                                    // As in the first row, the left margin reduces to Position +
                                    // iDistance * iTemp2.
                                    iconRace2Weather0.Margin = new Thickness(Position + (iDistance * (iTemp - (iTemp - iTemp2))), yPos, 0, 0);
                                    iconRace2Weather0.Foreground = System.Windows.Media.Brushes.White;
                                    break;
                                }

                            case 1:
                                {
                                    iconRace2Weather1.Kind = MainWindow.weatherSelect(MainWindow.m_weatherForecastSample[i].m_weather);
                                    iconRace2Weather1.Margin = new Thickness(Position + (iDistance * (iTemp - (iTemp - iTemp2))), yPos, 0, 0);
                                    iconRace2Weather1.Foreground = System.Windows.Media.Brushes.White;
                                    break;
                                }

                            case 2:
                                {
                                    iconRace2Weather2.Kind = MainWindow.weatherSelect(MainWindow.m_weatherForecastSample[i].m_weather);
                                    iconRace2Weather2.Margin = new Thickness(Position + (iDistance * (iTemp - (iTemp - iTemp2))), yPos, 0, 0);
                                    iconRace2Weather2.Foreground = System.Windows.Media.Brushes.White;
                                    break;
                                }

                            case 3:
                                {
                                    iconRace2Weather3.Kind = MainWindow.weatherSelect(MainWindow.m_weatherForecastSample[i].m_weather);
                                    iconRace2Weather3.Margin = new Thickness(Position + (iDistance * (iTemp - (iTemp - iTemp2))), yPos, 0, 0);
                                    iconRace2Weather3.Foreground = System.Windows.Media.Brushes.White;
                                    break;
                                }

                            case 4:
                                {
                                    iconRace2Weather4.Kind = MainWindow.weatherSelect(MainWindow.m_weatherForecastSample[i].m_weather);
                                    iconRace2Weather4.Margin = new Thickness(Position + (iDistance * (iTemp - (iTemp - iTemp2))), yPos, 0, 0);
                                    iconRace2Weather4.Foreground = System.Windows.Media.Brushes.White;
                                    break;
                                }

                            case 5:
                                {
                                    iconRace2Weather5.Kind = MainWindow.weatherSelect(MainWindow.m_weatherForecastSample[i].m_weather);
                                    iconRace2Weather5.Margin = new Thickness(Position + (iDistance * (iTemp - (iTemp - iTemp2))), yPos, 0, 0);
                                    iconRace2Weather5.Foreground = System.Windows.Media.Brushes.White;
                                    break;
                                }

                            case 6:
                                {
                                    iconRace2Weather6.Kind = MainWindow.weatherSelect(MainWindow.m_weatherForecastSample[i].m_weather);
                                    iconRace2Weather6.Margin = new Thickness(Position + (iDistance * (iTemp - (iTemp - iTemp2))), yPos, 0, 0);
                                    iconRace2Weather6.Foreground = System.Windows.Media.Brushes.White;
                                    break;
                                }

                            case 7:
                                {
                                    iconRace2Weather7.Kind = MainWindow.weatherSelect(MainWindow.m_weatherForecastSample[i].m_weather);
                                    iconRace2Weather7.Margin = new Thickness(Position + (iDistance * (iTemp - (iTemp - iTemp2))), yPos, 0, 0);
                                    iconRace2Weather7.Foreground = System.Windows.Media.Brushes.White;
                                    break;
                                }

                            case 8:
                                {
                                    iconRace2Weather8.Kind = MainWindow.weatherSelect(MainWindow.m_weatherForecastSample[i].m_weather);
                                    iconRace2Weather8.Margin = new Thickness(Position + (iDistance * (iTemp - (iTemp - iTemp2))), yPos, 0, 0);
                                    iconRace2Weather8.Foreground = System.Windows.Media.Brushes.White;
                                    break;
                                }
                        }
                        // Every type-11 sample advances the slot, so samples after the ninth fall
                        // outside the switch and are skipped.
                        iTemp2++;
                    }
                }
            }

            // RaceControl
            Thickness bMargin = new Thickness(12, 0, 0, 20 + MainWindow.pRaceControlEpmMin * 150d / 13000d);
            // Both Epm markers sit 12 px from the left (the min on the line above, the max here).
            // Their bottom margin is 20 plus the value scaled so that 13000 maps to 150 px, so
            // 6500 gives 20 + 75 = 95.
            Thickness cMargin = new Thickness(12, 0, 0, 20 + MainWindow.pRaceControlEpmMax * 150d / 13000d);
            MainWindow.windowTab.recRaceControlEpmMin.Margin = bMargin;
            MainWindow.windowTab.recRaceControlEpmMax.Margin = cMargin;
            Thickness bMargin2 = new Thickness(252, 0, 0, 20 + MainWindow.pRaceControlAppMin * 150d / 100d);
            // The App markers use the same 150 px scale for a 0 to 100 range, 252 px from the
            // left, so a value of 50 also lands at 95.
            Thickness cMargin2 = new Thickness(252, 0, 0, 20 + MainWindow.pRaceControlAppMax * 150d / 100d);
            MainWindow.windowTab.recRaceControlAppMin.Margin = bMargin2;
            MainWindow.windowTab.recRaceControlAppMax.Margin = cMargin2;
            // RacePrep Database information
            if (MainWindow.pDatabase == true)
            {
                // A failure while loading, querying or reading is caught and logged. The fuel
                // labels then keep whatever they held before the failing step.
                try
                {
                    // Datenbank_Laden runs on every refresh before a new command is created on
                    // MainWindow.sqlite_conn; the command and reader are kept in static MainWindow
                    // fields.
                    MainWindow.Datenbank_Laden();
                    MainWindow.sqlite_cmd = MainWindow.sqlite_conn.CreateCommand();
                    Console.WriteLine("Database for RacePrep loaded!");
                    // Sessions
                    MainWindow.sqlite_cmd.CommandText = @"SELECT * FROM Career WHERE Track=@track AND FormulaType = @formulaType AND (SessionType > 9);";
                    // The track name comes from mTrack at m_trackId and the era is bound as its
                    // string form, so only rows stored with those exact values match; SessionType
                    // > 9 keeps session types above 9.
                    MainWindow.sqlite_cmd.Parameters.AddWithValue("@track", MainWindow.mTrack[(int)MainWindow.m_trackId]);
                    MainWindow.sqlite_cmd.Parameters.AddWithValue("@formulaType", MainWindow.m_era.ToString());
                    // The command is executed once through ExecuteNonQuery and then again through
                    // ExecuteReader, which supplies the rows read below.
                    MainWindow.sqlite_cmd.ExecuteNonQuery();
                    MainWindow.sqlite_datareader = MainWindow.sqlite_cmd.ExecuteReader();
                    // Avg sums the fuel values, Laps counts the rows that pass the filter, and
                    // Avg2 becomes their mean.
                    double Avg = 0;
                    double Avg2 = 0;
                    double Laps = 0;
                    while (MainWindow.sqlite_datareader.Read())
                    {
                        // Column 25 is read as the per-lap fuel figure. Only values strictly
                        // between 0 and 10 count, so zero, negative and larger entries are left
                        // out of the mean.
                        double FuelC = MainWindow.sqlite_datareader.GetDouble(25);
                        if ((FuelC > 0) && (FuelC < 10))
                        {
                            Avg = Avg + FuelC;
                            Laps++;
                        }
                    }

                    // The mean is computed before the Laps check. With no qualifying rows this is
                    // 0/0, which gives NaN for doubles rather than throwing, and the else branch
                    // then shows No Data instead.
                    Avg2 = Avg / Laps;
                    // setLaps is the lap count from column 0 of trackInformation, converted
                    // through Int16. It is reused by the weekend estimate further down.
                    int setLaps = Convert.ToInt16(MainWindow.trackInformation[(int)MainWindow.m_trackId, 0]);
                    // Joins columns 1 and 2 of trackInformation with the sessionLength entry for
                    // the current m_sessionLength.
                    lbSessionLength.Content = MainWindow.trackInformation[(int)MainWindow.m_trackId, 1] + " in " + MainWindow.trackInformation[(int)MainWindow.m_trackId, 2] + " - Current Session length: " + MainWindow.sessionLength[(int)MainWindow.m_sessionLength];
                    if (Laps > 0)
                    {
                        // Each estimate is a lap count times the mean. With setLaps 57 and a mean
                        // of 1.5 kg, 100% is 85.5 kg. For 25%, the label shows 14 laps (57 × 0.25
                        // = 14.25, rounded by the format), while the fuel is 22.5 kg from the
                        // rounded-up 15 laps.
                        lbAvgFuelCons.Content = "Avg Fuel Consumption in Race Sessions: " + Avg2.ToString("0.##") + " kg / lap" +
                            "    based on " + Laps.ToString() + " sessions.";
                        // Calculate Fuel
                        lbFuelConsCalc.Content = "100% - " + setLaps.ToString() + " laps: " + (setLaps * Avg2).ToString("0.##") + " kg" +
                            "  50% - " + (setLaps * 0.5).ToString("0") + " laps: " + (Math.Ceiling(setLaps * 0.5) * Avg2).ToString("0.##") + " kg" +
                            "  25% - " + (setLaps * 0.25).ToString("0") + " laps: " + (Math.Ceiling(setLaps * 0.25) * Avg2).ToString("0.##") + " kg" +
                            "  5 Laps: " + (5.0 * Avg2).ToString("0.##") + " kg" +
                            "  3 Laps: " + (3.0 * Avg2).ToString("0.##") + " kg";
                    }
                    else
                    {
                        lbAvgFuelCons.Content = "Avg Fuel Consumption in Race Sessions: No Data";
                        lbFuelConsCalc.Content = "";
                    }

                    // Set to white here because the database-disabled branch paints these labels
                    // yellow.
                    lbAvgFuelCons.Foreground = System.Windows.Media.Brushes.White;
                    lbFuelConsCalc.Foreground = System.Windows.Media.Brushes.White;
                    // The reader is closed before the same command is reused for the weekend
                    // query.
                    MainWindow.sqlite_datareader.Close();
                    // Weekends
                    MainWindow.sqlite_cmd.Parameters.Clear();
                    // The parameter list was cleared just above, so @track and @formulaType from
                    // the session query are not left on the reused command. This query has no
                    // session-type filter and takes every row of the current weekend.
                    MainWindow.sqlite_cmd.CommandText = @"SELECT * FROM Career WHERE WeekendId = @weekendId";
                    // The weekend identifier is bound as a string.
                    MainWindow.sqlite_cmd.Parameters.AddWithValue("@weekendId", MainWindow.m_weekendLinkIdentifier.ToString());
                    MainWindow.sqlite_cmd.ExecuteNonQuery();
                    MainWindow.sqlite_datareader = MainWindow.sqlite_cmd.ExecuteReader();
                    Avg = 0;
                    Avg2 = 0;
                    Laps = 0;

                    // Uses the same filter as the session pass: only column-25 values between 0
                    // and 10, exclusive, add to the mean.
                    while (MainWindow.sqlite_datareader.Read())
                    {
                        double FuelC = MainWindow.sqlite_datareader.GetDouble(25);
                        if ((FuelC > 0) && (FuelC < 10))
                        {
                            Avg = Avg + FuelC;
                            Laps++;
                        }
                    }

                    // As above, zero qualifying rows give NaN here, and the else branch keeps it
                    // from being displayed.
                    Avg2 = Avg / Laps;
                    if (Laps > 0)
                    {
                        // The weekend estimate reuses setLaps from the track lookup above, with
                        // the same rounding for the 50% and 25% shares.
                        lbWeekendAvgFuelCons.Content = "Avg Fuel Consumption in Weekend Sessions: " + Avg2.ToString("0.##") + " kg / lap" +
                            "    based on " + Laps.ToString() + " sessions.";
                        // Calculate Fuel
                        lbWeekendFuelConsCalc.Content = "100% - " + setLaps.ToString() + " laps: " + (setLaps * Avg2).ToString("0.##") + " kg" +
                            "  50% - " + (setLaps * 0.5).ToString("0") + " laps: " + (Math.Ceiling(setLaps * 0.5) * Avg2).ToString("0.##") + " kg" +
                            "  25% - " + (setLaps * 0.25).ToString("0") + " laps: " + (Math.Ceiling(setLaps * 0.25) * Avg2).ToString("0.##") + " kg" +
                            "  5 Laps: " + (5.0 * Avg2).ToString("0.##") + " kg" +
                            "  3 Laps: " + (3.0 * Avg2).ToString("0.##") + " kg";
                    }
                    else
                    {
                        lbWeekendAvgFuelCons.Content = "Avg Fuel Consumption in Weekend Sessions: No Data";
                        lbWeekendFuelConsCalc.Content = "";
                    }

                    // Reset to white so the yellow set while the database was off does not
                    // persist.
                    lbWeekendAvgFuelCons.Foreground = System.Windows.Media.Brushes.White;
                    lbWeekendFuelConsCalc.Foreground = System.Windows.Media.Brushes.White;
                    MainWindow.sqlite_datareader.Close();

                }
                catch (Exception ex)
                {
                    // The exception message is written with a timestamp through SimpleDebugText.
                    // Nothing is rethrown, so the caller carries on.
                    Console.WriteLine("RacePrep / Can't read data..");
                    MainWindow.SimpleDebugText(DateTime.Now.ToString() + ": RacePrep / can't load history data. Reason: " + ex.Message);
                }
            }
            else
            {
                // Without the database, the session fuel labels get an explanatory message in
                // yellow. The weekend labels only change colour and keep their previous text.
                lbAvgFuelCons.Content = "Avg Fuel Consumption available when local database is enabled";
                lbFuelConsCalc.Content = "and history data available.";
                lbFuelConsCalc.Foreground = System.Windows.Media.Brushes.Yellow;
                lbAvgFuelCons.Foreground = System.Windows.Media.Brushes.Yellow;
                lbWeekendAvgFuelCons.Foreground = System.Windows.Media.Brushes.Yellow;
                lbWeekendFuelConsCalc.Foreground = System.Windows.Media.Brushes.Yellow;
            }
        }

        // Top Speed Analysis
        public void UpdateTab()
        {
            // pTopSpeedSource selects m_car_topSpeedF1 when true and m_car_topSpeed otherwise;
            // both branches build the rows the same way.
            if (pTopSpeedSource == true)
            {
                // The unsorted table is emptied first because rows are appended, one per car, on
                // each call.
                if (topSpeedInfoTable.Count > 0)
                    topSpeedInfoTable.Clear();

                // Builds one row per car index from 0 to m_num_cars_calc - 1. The name lookup goes
                // through m_driverIdAbr, so both that array and the speed array must cover that
                // many cars.
                for (int i = 0; i < MainWindow.m_num_cars_calc; i++)
                {
                    string output = "";
                    // pSpeed 1 keeps the raw value; any other value multiplies it by 0.621371, so
                    // 320 shows as 199. The "##0" format drops decimals.
                    if (MainWindow.pSpeed == 1) // KM/h
                        output = MainWindow.m_car_topSpeedF1[i].ToString("##0");
                    else
                        output = (MainWindow.m_car_topSpeedF1[i] * 0.621371).ToString("##0");
                    // TT Driver Table Info
                    topSpeedInfoTable.Add(new TopSpeed { DriverPos = i, DriverName = MainWindow.driverName[MainWindow.m_driverIdAbr[i]], topSpeed = output, topSpeedSort = MainWindow.m_car_topSpeedF1[i] });
                }
            }   
            else
            {
                if (topSpeedInfoTable.Count > 0)
                    topSpeedInfoTable.Clear();

                // Same steps as the branch above, reading m_car_topSpeed instead.
                for (int i = 0; i < MainWindow.m_num_cars_calc; i++)
                {
                    string output = "";
                    if (MainWindow.pSpeed == 1) // KM/h
                        output = MainWindow.m_car_topSpeed[i].ToString("##0");
                    else
                        output = (MainWindow.m_car_topSpeed[i] * 0.621371).ToString("##0");
                    // TT Driver Table Info
                    topSpeedInfoTable.Add(new TopSpeed { DriverPos = i, DriverName = MainWindow.driverName[MainWindow.m_driverIdAbr[i]], topSpeed = output, topSpeedSort = MainWindow.m_car_topSpeed[i] });
                }            
            }

            // Sorting uses topSpeedSort, the raw array value, not the formatted text, so the order
            // is numeric whatever unit is shown. A new collection is created on each call.
            topSpeedInfoTableSorted = new ObservableCollection<TopSpeed>(topSpeedInfoTable.OrderByDescending(x => x.topSpeedSort));
            for (int i = 0; i < topSpeedInfoTableSorted.Count; i++)
            {
                // DriverPos, first set to the car index, is overwritten with the 1-based rank in
                // sorted order, so the fastest car gets 1.
                topSpeedInfoTableSorted.ElementAt(i).DriverPos = i + 1;
            }

            // Pointing the list at the new collection replaces all its rows at once.
            lst_raceStatsTab.ItemsSource = topSpeedInfoTableSorted;
        }
    }
}
