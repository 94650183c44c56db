/*
 * Rebuilds two groups of charts on the TabWindow from per-sample arrays kept in fields of the
 * partial class. updateDiagram3 refills the two line series of the third telemetry chart with
 * either pedal data or engine speed and gear, according to telemetryScenariosSelection3.
 * updateDiagram sorts each wheel's suspension-velocity samples into ten fixed-width bins, shows
 * one column series per wheel chart, and writes two percentage labels per wheel. Both methods read
 * only the first distance or laengeMessung1 entries, so the arrays must be filled that far before
 * either method is called.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using LiveCharts;
using LiveCharts.Wpf;
using System.Net.Http;
using System.Net.Http.Json;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.Data.SQLite;


namespace TeamTelemetry_F1_2022
{
    /// <summary>
    /// Interaktionslogik für TabWindow.xaml
    /// </summary>
    public partial class TabWindow : System.Windows.Window
    {
        /// <summary>
        /// Redraws the third telemetry chart by emptying both series, setting up the axes for the
        /// selected scenario, and refilling the series from the matching arrays. Any selection
        /// other than 0 or 1 leaves both series empty and the axes as they were.
        /// </summary>
        public void updateDiagram3()
        {
            // Clearing first means repeated calls replace the plotted points instead of appending
            // to them.
            if (SeriesCollectionTelemetry3[0].Values.Count > 0)
            {
                SeriesCollectionTelemetry3[0].Values.Clear();
            }
            if (SeriesCollectionTelemetry3[1].Values.Count > 0)
            {
                SeriesCollectionTelemetry3[1].Values.Clear();
            }

            Console.WriteLine("Selection: {0}", telemetryScenariosSelection3);
            // Scenario 0 plots two percentage traces together, so the second Y axis is hidden and
            // both series share axis 0.
            if (telemetryScenariosSelection3 == 0)
            {
                myTelemetry3.AxisY[0].Title = "App Brake in %";
                myTelemetry3.AxisY[1].Visibility = Visibility.Collapsed;
                myTelemetry3.AxisY[1].Title = "";
                SeriesCollectionTelemetry3[0].ScalesYAt = 0;
                SeriesCollectionTelemetry3[1].ScalesYAt = 0;

                // The fixed range leaves a margin of 10 on each side of 0 to 100, so traces at 0
                // or 100 do not sit on the chart's edge.
                myTelemetry3.AxisY[0].MinValue = -10;
                myTelemetry3.AxisY[0].MaxValue = 110;

                // Plotting starts at index 1, so sample 0 is never shown. With distance 500,
                // indices 1 to 499 give 499 points per series. If distance is 1 or less, nothing
                // is added. mR_app and mR_brk need at least distance entries.
                for (int i = 1; i < distance; i++)
                {
                    SeriesCollectionTelemetry3[0].Values.Add(mR_app[i]);
                    SeriesCollectionTelemetry3[1].Values.Add(mR_brk[i]);
                }
            }
            else if (telemetryScenariosSelection3 == 1)
            {
                // Scenario 1 plots two quantities of very different size, so gear gets its own
                // visible axis 1 and engine speed keeps axis 0.
                myTelemetry3.AxisY[0].Title = "Engine Speed";
                myTelemetry3.AxisY[1].Title = "Gear";
                myTelemetry3.AxisY[1].Visibility = Visibility.Visible;
                SeriesCollectionTelemetry3[0].ScalesYAt = 0;
                SeriesCollectionTelemetry3[1].ScalesYAt = 1;

                // A zero stroke hides axis 0's separator lines while two axes are shown.
                myTelemetry3.AxisY[0].Separator.StrokeThickness = 0;

                for (int i = 1; i < distance; i++)
                {
                    SeriesCollectionTelemetry3[0].Values.Add(mR_engine[i]);
                    SeriesCollectionTelemetry3[1].Values.Add(mR_gear[i]);
                }
                // The range is fixed whatever the data holds, so engine values below 2000 or above
                // 18000 fall outside the visible area.
                myTelemetry3.AxisY[0].MinValue = 2000;
                myTelemetry3.AxisY[0].MaxValue = 18000;
            }

            // Redraws the chart with the axis and series changes made above.
            myTelemetry3.Update();
        }

        /// <summary>
        /// Builds one ten-bin histogram per wheel (FL, FR, RL, RR) from the first laengeMessung1
        /// samples of that wheel's suspension-velocity array. It also sets the wheel's Rebound and
        /// Bump labels to the share of samples in the two bins next to zero.
        /// </summary>
        public void updateDiagram()
        {
            // Empties each chart's existing series before the new column series are added below.
            if (myHistogrammFL.Series.Count > 0)
            {
                myHistogrammFL.Series.Clear();
            }

            if (myHistogrammFR.Series.Count > 0)
            {
                myHistogrammFR.Series.Clear();
            }

            if (myHistogrammRL.Series.Count > 0)
            {
                myHistogrammRL.Series.Clear();
            }

            if (myHistogrammRR.Series.Count > 0)
            {
                myHistogrammRR.Series.Clear();
            }

            // Bin counters, in order: below -100, -100 to -75, -75 to -50, -50 to -25, -25 to 0, 0
            // to 25, 25 to 50, 50 to 75, 75 to 100, and 100 or more. Each bin includes its lower
            // bound and excludes its upper bound.
            int histogrammArray_lessm100 = 0;
            int histogrammArray_lessm75 = 0;
            int histogrammArray_lessm50 = 0;
            int histogrammArray_lessm25 = 0;
            int histogrammArray_lessm0 = 0;
            int histogrammArray_lessm0p = 0;
            int histogrammArray_lessm0p25 = 0;
            int histogrammArray_lessm0p50 = 0;
            int histogrammArray_lessm0p75 = 0;
            int histogrammArray_lessm0p100 = 0;
            double sum = 0;
            double mittelwert;
            double proz;
            double proz3;
            int i;


            // mR_susVelFL must hold at least laengeMessung1 entries. If laengeMessung1 is 0, the
            // loop does not run and the divisions below give NaN rather than throwing.
            for (i = 0; i < laengeMessung1; i++)
            {
                sum = sum + mR_susVelFL[i];
                // The first bound the value is below picks the bin. For example, -30 is not below
                // -100, -75 or -50, but it is below -25, so it counts in the -50 to -25 bin.
                // Exactly 0 lands in the 0 to 25 bin, and exactly 100 in the last bin.
                if (mR_susVelFL[i] < -100) { histogrammArray_lessm100++; }
                else if (mR_susVelFL[i] < -75) { histogrammArray_lessm75++; }
                else if (mR_susVelFL[i] < -50) { histogrammArray_lessm50++; }
                else if (mR_susVelFL[i] < -25) { histogrammArray_lessm25++; }
                else if (mR_susVelFL[i] < 0) { histogrammArray_lessm0++; }
                else if (mR_susVelFL[i] < 25) { histogrammArray_lessm0p++; }
                else if (mR_susVelFL[i] < 50) { histogrammArray_lessm0p25++; }
                else if (mR_susVelFL[i] < 75) { histogrammArray_lessm0p50++; }
                else if (mR_susVelFL[i] < 100) { histogrammArray_lessm0p75++; }
                else { histogrammArray_lessm0p100++; }
            }

            mittelwert = sum / laengeMessung1;
            // Percentage of samples in the -25 to 0 bin; proz3 does the same for the 0 to 25 bin.
            // With 300 samples and 50 in that bin, the result is 16.67, which the format "0" turns
            // into "17%".
            proz = ((double)histogrammArray_lessm0 / (double)laengeMessung1) * 100;
            proz3 = ((double)histogrammArray_lessm0p / (double)laengeMessung1) * 100;

            // Negative velocities in the bin next to zero are shown as Rebound, and positive ones
            // as Bump.
            this.lb_hist_lo_Rebound_FL.Content = (proz.ToString("0") + "%");
            this.lb_hist_lo_Bump_FL.Content = (proz3.ToString("0") + "%");

            // The leading 0 makes eleven columns, so the first column is always empty and the ten
            // counters follow in bin order.
            SeriesCollectionHistogramFL.Add(new ColumnSeries
            {
                Title = "Suspension Velocity FL",
                Values = new ChartValues<double>
                {
                    0, histogrammArray_lessm100, histogrammArray_lessm75, histogrammArray_lessm50,
                    histogrammArray_lessm25, histogrammArray_lessm0, histogrammArray_lessm0p,
                    histogrammArray_lessm0p25, histogrammArray_lessm0p50, histogrammArray_lessm0p75, histogrammArray_lessm0p100
                },
                Fill = System.Windows.Media.Brushes.CornflowerBlue
            });

            // The counters and sum are shared by all four wheels, so they must be reset here.
            // Without this, the FR histogram would also include the FL counts.
            histogrammArray_lessm100 = 0;
            histogrammArray_lessm75 = 0;
            histogrammArray_lessm50 = 0;
            histogrammArray_lessm25 = 0;
            histogrammArray_lessm0 = 0;
            histogrammArray_lessm0p = 0;
            histogrammArray_lessm0p25 = 0;
            histogrammArray_lessm0p50 = 0;
            histogrammArray_lessm0p75 = 0;
            histogrammArray_lessm0p100 = 0;
            sum = 0;

            // Same binning and percentages as for FL, applied to mR_susVelFR, which also needs
            // laengeMessung1 entries.
            for (i = 0; i < laengeMessung1; i++)
            {
                sum = sum + mR_susVelFR[i];
                if (mR_susVelFR[i] < -100) { histogrammArray_lessm100++; }
                else if (mR_susVelFR[i] < -75) { histogrammArray_lessm75++; }
                else if (mR_susVelFR[i] < -50) { histogrammArray_lessm50++; }
                else if (mR_susVelFR[i] < -25) { histogrammArray_lessm25++; }
                else if (mR_susVelFR[i] < 0) { histogrammArray_lessm0++; }
                else if (mR_susVelFR[i] < 25) { histogrammArray_lessm0p++; }
                else if (mR_susVelFR[i] < 50) { histogrammArray_lessm0p25++; }
                else if (mR_susVelFR[i] < 75) { histogrammArray_lessm0p50++; }
                else if (mR_susVelFR[i] < 100) { histogrammArray_lessm0p75++; }
                else { histogrammArray_lessm0p100++; }
            }

            mittelwert = sum / laengeMessung1;
            proz = ((double)histogrammArray_lessm0 / (double)laengeMessung1) * 100;
            proz3 = ((double)histogrammArray_lessm0p / (double)laengeMessung1) * 100;

            this.lb_hist_lo_Rebound_FR.Content = (proz.ToString("0") + "%");
            this.lb_hist_lo_Bump_FR.Content = (proz3.ToString("0") + "%");

            SeriesCollectionHistogramFR.Add(new ColumnSeries
            {
                Title = "Suspension Velocity FR",
                Values = new ChartValues<double>
                {
                    0, histogrammArray_lessm100, histogrammArray_lessm75, histogrammArray_lessm50,
                    histogrammArray_lessm25, histogrammArray_lessm0, histogrammArray_lessm0p,
                    histogrammArray_lessm0p25, histogrammArray_lessm0p50, histogrammArray_lessm0p75, histogrammArray_lessm0p100
                },
                Fill = System.Windows.Media.Brushes.LightBlue
            });

            histogrammArray_lessm100 = 0;
            histogrammArray_lessm75 = 0;
            histogrammArray_lessm50 = 0;
            histogrammArray_lessm25 = 0;
            histogrammArray_lessm0 = 0;
            histogrammArray_lessm0p = 0;
            histogrammArray_lessm0p25 = 0;
            histogrammArray_lessm0p50 = 0;
            histogrammArray_lessm0p75 = 0;
            histogrammArray_lessm0p100 = 0;
            sum = 0;


            // Same binning for the rear-left wheel, working on counters that were just reset.
            for (i = 0; i < laengeMessung1; i++)
            {
                sum = sum + mR_susVelRL[i];
                if (mR_susVelRL[i] < -100) { histogrammArray_lessm100++; }
                else if (mR_susVelRL[i] < -75) { histogrammArray_lessm75++; }
                else if (mR_susVelRL[i] < -50) { histogrammArray_lessm50++; }
                else if (mR_susVelRL[i] < -25) { histogrammArray_lessm25++; }
                else if (mR_susVelRL[i] < 0) { histogrammArray_lessm0++; }
                else if (mR_susVelRL[i] < 25) { histogrammArray_lessm0p++; }
                else if (mR_susVelRL[i] < 50) { histogrammArray_lessm0p25++; }
                else if (mR_susVelRL[i] < 75) { histogrammArray_lessm0p50++; }
                else if (mR_susVelRL[i] < 100) { histogrammArray_lessm0p75++; }
                else { histogrammArray_lessm0p100++; }
            }

            mittelwert = sum / laengeMessung1;

            proz = ((double)histogrammArray_lessm0 / (double)laengeMessung1) * 100;

            proz3 = ((double)histogrammArray_lessm0p / (double)laengeMessung1) * 100;

            this.lb_hist_lo_Rebound_RL.Content = (proz.ToString("0") + "%");
            this.lb_hist_lo_Bump_RL.Content = (proz3.ToString("0") + "%");

            SeriesCollectionHistogramRL.Add(new ColumnSeries
            {
                Title = "Suspension Velocity RL",
                Values = new ChartValues<double>
                {
                    0, histogrammArray_lessm100, histogrammArray_lessm75, histogrammArray_lessm50,
                    histogrammArray_lessm25, histogrammArray_lessm0, histogrammArray_lessm0p,
                    histogrammArray_lessm0p25, histogrammArray_lessm0p50, histogrammArray_lessm0p75, histogrammArray_lessm0p100
                },
                Fill = System.Windows.Media.Brushes.Green
            });

            histogrammArray_lessm100 = 0;
            histogrammArray_lessm75 = 0;
            histogrammArray_lessm50 = 0;
            histogrammArray_lessm25 = 0;
            histogrammArray_lessm0 = 0;
            histogrammArray_lessm0p = 0;
            histogrammArray_lessm0p25 = 0;
            histogrammArray_lessm0p50 = 0;
            histogrammArray_lessm0p75 = 0;
            histogrammArray_lessm0p100 = 0;
            sum = 0;


            // Same binning for the rear-right wheel; this is the last pass, so its counters are
            // not reset afterwards.
            for (i = 0; i < laengeMessung1; i++)
            {
                sum = sum + mR_susVelRR[i];
                if (mR_susVelRR[i] < -100) { histogrammArray_lessm100++; }
                else if (mR_susVelRR[i] < -75) { histogrammArray_lessm75++; }
                else if (mR_susVelRR[i] < -50) { histogrammArray_lessm50++; }
                else if (mR_susVelRR[i] < -25) { histogrammArray_lessm25++; }
                else if (mR_susVelRR[i] < 0) { histogrammArray_lessm0++; }
                else if (mR_susVelRR[i] < 25) { histogrammArray_lessm0p++; }
                else if (mR_susVelRR[i] < 50) { histogrammArray_lessm0p25++; }
                else if (mR_susVelRR[i] < 75) { histogrammArray_lessm0p50++; }
                else if (mR_susVelRR[i] < 100) { histogrammArray_lessm0p75++; }
                else { histogrammArray_lessm0p100++; }
            }

            mittelwert = sum / laengeMessung1;
            proz = ((double)histogrammArray_lessm0 / (double)laengeMessung1) * 100;
            proz3 = ((double)histogrammArray_lessm0p / (double)laengeMessung1) * 100;

            // These are the final labels written by updateDiagram. Each of the four wheels writes
            // its own Rebound and Bump pair.
            this.lb_hist_lo_Rebound_RR.Content = (proz.ToString("0") + "%");
            this.lb_hist_lo_Bump_RR.Content = (proz3.ToString("0") + "%");

            SeriesCollectionHistogramRR.Add(new ColumnSeries
            {
                Title = "Suspension Velocity RR",
                Values = new ChartValues<double>
                {
                    0, histogrammArray_lessm100, histogrammArray_lessm75, histogrammArray_lessm50,
                    histogrammArray_lessm25, histogrammArray_lessm0, histogrammArray_lessm0p,
                    histogrammArray_lessm0p25, histogrammArray_lessm0p50, histogrammArray_lessm0p75, histogrammArray_lessm0p100
                },
                Fill = System.Windows.Media.Brushes.LightGreen
            });
        }
    }
}
