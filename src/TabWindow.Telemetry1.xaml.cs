/*
 * Draws one of eight per-wheel telemetry views into the first chart and fills its summary labels.
 * updateDiagram1 reads the shared sample arrays (suspension, tyre temperatures, brakes, wheel slip
 * and speed, lap time, tyre pressure) from index 1 up to distance-1. It pushes them into
 * SeriesCollectionTelemetry1, computes average, minimum and maximum, and for some views threshold
 * shares. It then sets the Y axis title, limits and highlight band on myTelemetry1. The arrays,
 * distance and telemetryScenariosSelection1 must be set before the call, and each array needs at
 * least distance entries.
 */
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using MahApps.Metro.IconPacks;
using MaterialDesignThemes.Wpf;
using Microsoft.Win32;
using MySqlConnector;
using Newtonsoft.Json;
using System;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xaml;






#pragma warning disable CS8618

namespace TeamTelemetry_F1_2022
{
    /// <summary>
    /// Interaction logic for TabWindow.xaml
    /// </summary>
    public partial class TabWindow : System.Windows.Window
    {
       
        /// <summary>
        /// Rebuilds chart 1 for the view in telemetryScenariosSelection1 (0 suspension, 1 surface
        /// temp, 2 inner temp, 3 brake temp, 4 wheel slip, 5 wheel speed, 6 lap time, 7 tyre
        /// pressure). Series 0..3 always hold RL, RR, FL, FR in that order. Samples run from index
        /// 1 to distance-1, so index 0 is never plotted or counted, and every average and share
        /// divides by that count, distance-1. With distance = 5 and all four wheels at 90, the sum
        /// is 4*4*90 = 1440 and the average is 1440/4/4 = 90.
        /// </summary>
        public void updateDiagram1()
        {
            // All of these start at 0, so a maximum never ends below 0, even when every reading is
            // negative. Several views reuse them: wheel speed and lap time use the susp variables,
            // wheel slip uses the brake variables, and tyre pressure uses the surface-temperature
            // variables.
            double suspAvg = 0;
            double suspAgg = 0;
            double suspMin = 0;
            double suspMax = 0;
            double brakeAgg = 0;
            double brakeAvg = 0;
            double brakeMin = 0;
            double brakeMax = 0;
            double tyreSurTAgg = 0;
            double tyreSurTAvg = 0;
            double tyreSurTMin = 0;
            double tyreSurTMax = 0;
            double tyreSurTAbove100 = 0;
            double tyreSurTBelow80 = 0;
            double tyreInnerTAgg = 0;
            double tyreInnerTAvg = 0;
            double tyreInnerTMin = 0;
            double tyreInnerTMax = 0;
            double tyreInnerTAbove100 = 0;
            double tyreInnerTBelow80 = 0;
            

            // These two labels are blanked on every call. Only the wheel slip and lap time views
            // fill them again, so no other view shows stale text.
            lb_Telemetry1_label1.Content = "";
            lb_Telemetry1_label2.Content = "";

            // Each series is emptied before refilling, so points from the previous view or call do
            // not pile up. Series 0..3 stay empty in any view that adds nothing to them.
            if (SeriesCollectionTelemetry1[0].Values.Count > 0){ SeriesCollectionTelemetry1[0].Values.Clear(); }
            if (SeriesCollectionTelemetry1[1].Values.Count > 0){ SeriesCollectionTelemetry1[1].Values.Clear(); }
            if (SeriesCollectionTelemetry1[2].Values.Count > 0){ SeriesCollectionTelemetry1[2].Values.Clear(); }
            if (SeriesCollectionTelemetry1[3].Values.Count > 0) { SeriesCollectionTelemetry1[3].Values.Clear(); }

            // A value outside 0..7 runs no branch. The series and the two top labels end up empty,
            // but the axis and the lbDiagr1 labels keep whatever the previous view set.
            if (telemetryScenariosSelection1 == 0)           //Suspension
            {
                // The minimum starts at 200 as its ceiling. Any suspension value at or above 200
                // never lowers it.
                suspMin = 200;
                myTelemetry1.AxisY[0].Title = "Suspension in mm";
                // Each pass adds one point per wheel, so every series ends with distance-1 points.
                for (int i=1; i<distance; i++)
                {
                    SeriesCollectionTelemetry1[0].Values.Add(mR_susRL[i]);
                    SeriesCollectionTelemetry1[1].Values.Add(mR_susRR[i]);
                    SeriesCollectionTelemetry1[2].Values.Add(mR_susFL[i]);
                    SeriesCollectionTelemetry1[3].Values.Add(mR_susFR[i]);
                    // Every reading goes into the sum, zeros included.
                    suspAgg = suspAgg + mR_susRL[i];
                    suspAgg = suspAgg + mR_susRR[i];
                    suspAgg = suspAgg + mR_susFL[i];
                    suspAgg = suspAgg + mR_susFR[i];

                    suspMax = Math.Max(suspMax, mR_susRL[i]);
                    suspMax = Math.Max(suspMax, mR_susRR[i]);
                    suspMax = Math.Max(suspMax, mR_susFL[i]);
                    suspMax = Math.Max(suspMax, mR_susFR[i]);

                    // Zero readings are left out of the minimum, so a wheel with no data does not
                    // pull it to 0. They still go into the sum and the average.
                    if (mR_susRL[i] != 0) { suspMin = Math.Min(suspMin, mR_susRL[i]); }
                    if (mR_susRR[i] != 0) { suspMin = Math.Min(suspMin, mR_susRR[i]); }
                    if (mR_susFL[i] != 0) { suspMin = Math.Min(suspMin, mR_susFL[i]); }
                    if (mR_susFR[i] != 0) { suspMin = Math.Min(suspMin, mR_susFR[i]); }
                }
                // If every reading is zero, the minimum falls back to the maximum, so the axis
                // range stays in order.
                suspMin = Math.Min(suspMin, suspMax);

                // If distance is 1, the loop does not run and the sum 0 is divided by 0, which
                // gives NaN for a double.
                suspAvg = (suspAgg / (distance - 1) / 4);
                lbDiagr1_Avg.Content = "Suspension Avg: " + suspAvg.ToString("0.0") + " mm";
                lbDiagr1_Min.Content = "Suspension Min: " + suspMin.ToString("0.0") + " mm";
                lbDiagr1_Max.Content = "Suspension Max: " + suspMax.ToString("0.0") + " mm";
                lbDiagr1_100.Content = "";
                lbDiagr1_80.Content= "";
                // A section width of 0 leaves no visible highlight band in this view.
                myTelemetry1.AxisY[0].Sections[0].Value = 0;
                myTelemetry1.AxisY[0].Sections[0].SectionWidth = 0;
                // Fixed padding of 10 mm on both sides. A minimum of 20 and a maximum of 60 give
                // an axis from 10 to 70.
                myTelemetry1.AxisY[0].MinValue = suspMin - 10;
                myTelemetry1.AxisY[0].MaxValue = suspMax + 10;

            }
            else if (telemetryScenariosSelection1 == 1)         // Surface Temp
            {
                myTelemetry1.AxisY[0].Title = "Surface Tyre Temp in °C";
                // Starts at 200 as a ceiling. Readings at or above 200 never lower it, and it
                // stays 200 if no reading is positive.
                tyreSurTMin = 200;
                for (int i=1; i<distance; i++)
                {
                    SeriesCollectionTelemetry1[0].Values.Add(mR_tempSurfaceRL[i]);
                    SeriesCollectionTelemetry1[1].Values.Add(mR_tempSurfaceRR[i]);
                    SeriesCollectionTelemetry1[2].Values.Add(mR_tempSurfaceFL[i]);
                    SeriesCollectionTelemetry1[3].Values.Add(mR_tempSurfaceFR[i]);

                    tyreSurTMax = Math.Max(tyreSurTMax, mR_tempSurfaceRL[i]);
                    tyreSurTMax = Math.Max(tyreSurTMax, mR_tempSurfaceRR[i]);
                    tyreSurTMax = Math.Max(tyreSurTMax, mR_tempSurfaceFL[i]);
                    tyreSurTMax = Math.Max(tyreSurTMax, mR_tempSurfaceFR[i]);

                    // Only readings above 0 feed the sum, the minimum and the below-80 count. The
                    // maximum above takes every reading.
                    if (mR_tempSurfaceRL[i] > 0){ tyreSurTAgg = tyreSurTAgg + mR_tempSurfaceRL[i]; tyreSurTMin = Math.Min(tyreSurTMin, mR_tempSurfaceRL[i]); if (mR_tempSurfaceRL[i] < 80) { tyreSurTBelow80++; } }
                    if (mR_tempSurfaceRR[i] > 0){ tyreSurTAgg = tyreSurTAgg + mR_tempSurfaceRR[i]; tyreSurTMin = Math.Min(tyreSurTMin, mR_tempSurfaceRR[i]); if (mR_tempSurfaceRR[i] < 80) { tyreSurTBelow80++; } }
                    if (mR_tempSurfaceFL[i] > 0){ tyreSurTAgg = tyreSurTAgg + mR_tempSurfaceFL[i]; tyreSurTMin = Math.Min(tyreSurTMin, mR_tempSurfaceFL[i]); if (mR_tempSurfaceFL[i] < 80) { tyreSurTBelow80++; } }
                    if (mR_tempSurfaceFR[i] > 0){ tyreSurTAgg = tyreSurTAgg + mR_tempSurfaceFR[i]; tyreSurTMin = Math.Min(tyreSurTMin, mR_tempSurfaceFR[i]); if (mR_tempSurfaceFR[i] < 80) { tyreSurTBelow80++; }  }

                    // No positivity test is needed here, since a value above 100 is already
                    // positive.
                    if (mR_tempSurfaceRL[i] > 100) { tyreSurTAbove100++; }
                    if (mR_tempSurfaceRR[i] > 100) { tyreSurTAbove100++; }
                    if (mR_tempSurfaceFL[i] > 100) { tyreSurTAbove100++; }
                    if (mR_tempSurfaceFR[i] > 100) { tyreSurTAbove100++; }
                    
                }
                
                // The divisor counts all samples, while zero readings add nothing to the sum. With
                // distance = 3, all four wheels at 90 in sample 1 and at 0 in sample 2, the sum is
                // 360 and the average is 360/2/4 = 45.
                tyreSurTAvg = (tyreSurTAgg / (distance - 1) / 4);
                // Share of all wheel samples above 100 °C. With distance = 101 and 40 hits this
                // gives 40/100/4*100 = 10 %. The divisor counts every summed sample, zero readings
                // included, so the share is read against every wheel sample.
                tyreSurTAbove100 = (tyreSurTAbove100 / (distance - 1) / 4) * 100;
                // Uses the same divisor as the above-100 share. With distance = 101 and 20
                // readings between 0 and 80, this gives 20/100/4*100 = 5 %.
                tyreSurTBelow80 = (tyreSurTBelow80 / (distance - 1) / 4) * 100;
                lbDiagr1_Avg.Content = "Temperature Avg: " + tyreSurTAvg.ToString("0.0") + " °C";
                lbDiagr1_Min.Content = "Temperature Min: " + tyreSurTMin.ToString("0.0") + " °C";
                lbDiagr1_Max.Content = "Temperature Max: " + tyreSurTMax.ToString("0.0") + " °C";
                lbDiagr1_100.Content = "Temperature % above 100°C: " + tyreSurTAbove100.ToString("0.0") + " %";
                lbDiagr1_80.Content= "Temperature % below 80°C: " + tyreSurTBelow80.ToString("0.0") + " %";
                // In a LiveCharts AxisSection, Value is the start and SectionWidth the height, so
                // the band covers 80 to 100 °C.
                myTelemetry1.AxisY[0].Sections[0].Value = 80;
                myTelemetry1.AxisY[0].Sections[0].SectionWidth = 20;
                // Fixed padding of 10 °C. A minimum of 70 and a maximum of 110 give an axis from
                // 60 to 120.
                myTelemetry1.AxisY[0].MinValue = tyreSurTMin - 10;
                myTelemetry1.AxisY[0].MaxValue = tyreSurTMax + 10;
            }
            else if (telemetryScenariosSelection1 == 2)         // Inner Temp
            {
                // Starts at 200 as a ceiling, as in the surface view.
                tyreInnerTMin = 200;
                myTelemetry1.AxisY[0].Title = "Inner Tyre Temp in °C";
                for (int i=1; i<distance; i++)
                {
                    SeriesCollectionTelemetry1[0].Values.Add(mR_tempInnerRL[i]);
                    SeriesCollectionTelemetry1[1].Values.Add(mR_tempInnerRR[i]);
                    SeriesCollectionTelemetry1[2].Values.Add(mR_tempInnerFL[i]);
                    SeriesCollectionTelemetry1[3].Values.Add(mR_tempInnerFR[i]);

                    tyreInnerTMax = Math.Max(tyreInnerTMax, mR_tempInnerRL[i]);
                    tyreInnerTMax = Math.Max(tyreInnerTMax, mR_tempInnerRR[i]);
                    tyreInnerTMax = Math.Max(tyreInnerTMax, mR_tempInnerFL[i]);
                    tyreInnerTMax = Math.Max(tyreInnerTMax, mR_tempInnerFR[i]);

                    // Same positive gate as the surface view: zero readings stay out of the sum,
                    // the minimum and the below-80 count.
                    if (mR_tempInnerRL[i] > 0){ tyreInnerTAgg = tyreInnerTAgg + mR_tempInnerRL[i]; tyreInnerTMin = Math.Min(tyreInnerTMin, mR_tempInnerRL[i]); if (mR_tempInnerRL[i] < 80) { tyreInnerTBelow80++; } }
                    if (mR_tempInnerRR[i] > 0){ tyreInnerTAgg = tyreInnerTAgg + mR_tempInnerRR[i]; tyreInnerTMin = Math.Min(tyreInnerTMin, mR_tempInnerRR[i]); if (mR_tempInnerRR[i] < 80) { tyreInnerTBelow80++; } }
                    if (mR_tempInnerFL[i] > 0){ tyreInnerTAgg = tyreInnerTAgg + mR_tempInnerFL[i]; tyreInnerTMin = Math.Min(tyreInnerTMin, mR_tempInnerFL[i]); if (mR_tempInnerFL[i] < 80) { tyreInnerTBelow80++; } }
                    if (mR_tempInnerFR[i] > 0){ tyreInnerTAgg = tyreInnerTAgg + mR_tempInnerFR[i]; tyreInnerTMin = Math.Min(tyreInnerTMin, mR_tempInnerFR[i]); if (mR_tempInnerFR[i] < 80) { tyreInnerTBelow80++; } }

                    if (mR_tempInnerRL[i] > 100) { tyreInnerTAbove100++; }
                    if (mR_tempInnerRR[i] > 100) { tyreInnerTAbove100++; }
                    if (mR_tempInnerFL[i] > 100) { tyreInnerTAbove100++; }
                    if (mR_tempInnerFR[i] > 100) { tyreInnerTAbove100++; }
                    
                }
                // Divided by every sample, zero readings included, as for the surface average.
                tyreInnerTAvg = (tyreInnerTAgg / (distance - 1) / 4);
                tyreInnerTAbove100 = (tyreInnerTAbove100 / (distance - 1) / 4) * 100;
                tyreInnerTBelow80 = (tyreInnerTBelow80 / (distance - 1) / 4) * 100;
                lbDiagr1_Avg.Content = "Temperature Avg: " + tyreInnerTAvg.ToString("0.0") + " °C";
                lbDiagr1_Min.Content = "Temperature Min: " + tyreInnerTMin.ToString("0.0") + " °C";
                lbDiagr1_Max.Content = "Temperature Max: " + tyreInnerTMax.ToString("0.0") + " °C";
                lbDiagr1_100.Content = "";
                lbDiagr1_80.Content= "";
                // The same 80 to 100 °C band as the surface view.
                myTelemetry1.AxisY[0].Sections[0].Value = 80;
                myTelemetry1.AxisY[0].Sections[0].SectionWidth = 20;
                myTelemetry1.AxisY[0].MinValue = tyreInnerTMin - 10;
                myTelemetry1.AxisY[0].MaxValue = tyreInnerTMax + 10;

            }
            else if (telemetryScenariosSelection1 == 3)     // Brake Temp
            {
                // Starts at 2000 as a ceiling. Brake readings at or above 2000 never lower it.
                brakeMin = 2000;
                myTelemetry1.AxisY[0].Title = "Brake Temp in °C";
                for (int i=1; i<distance; i++)
                {
                    SeriesCollectionTelemetry1[0].Values.Add(mR_brakeRL[i]);
                    SeriesCollectionTelemetry1[1].Values.Add(mR_brakeRR[i]);
                    SeriesCollectionTelemetry1[2].Values.Add(mR_brakeFL[i]);
                    SeriesCollectionTelemetry1[3].Values.Add(mR_brakeFR[i]);
                    // The sum takes zero readings, although the minimum below skips them.
                    brakeAgg = brakeAgg + mR_brakeRL[i];
                    brakeAgg = brakeAgg + mR_brakeRR[i];
                    brakeAgg = brakeAgg + mR_brakeFL[i];
                    brakeAgg = brakeAgg + mR_brakeFR[i];

                    brakeMax = Math.Max(brakeMax, mR_brakeRL[i]);
                    brakeMax = Math.Max(brakeMax, mR_brakeRR[i]);
                    brakeMax = Math.Max(brakeMax, mR_brakeFL[i]);
                    brakeMax = Math.Max(brakeMax, mR_brakeFR[i]);

                    // Unlike the suspension view, the minimum has no fallback to the maximum. With
                    // no positive reading it stays at 2000 and the axis lower bound becomes 1990.
                    if (mR_brakeRL[i] > 0) { brakeMin = Math.Min(brakeMin, mR_brakeRL[i]); }
                    if (mR_brakeRR[i] > 0) { brakeMin = Math.Min(brakeMin, mR_brakeRR[i]); }
                    if (mR_brakeFL[i] > 0) { brakeMin = Math.Min(brakeMin, mR_brakeFL[i]); }
                    if (mR_brakeFR[i] > 0) { brakeMin = Math.Min(brakeMin, mR_brakeFR[i]); }
                }

                brakeAvg = (brakeAgg / (distance - 1) / 4);
                lbDiagr1_Avg.Content = "Temperature Avg: " + brakeAvg.ToString("0.0") + " °C";
                lbDiagr1_Min.Content = "Temperature Min: " + brakeMin.ToString("0.0") + " °C";
                lbDiagr1_Max.Content = "Temperature Max: " + brakeMax.ToString("0.0") + " °C";
                lbDiagr1_100.Content = "";
                lbDiagr1_80.Content= "";
                myTelemetry1.AxisY[0].Sections[0].Value = 0;
                myTelemetry1.AxisY[0].Sections[0].SectionWidth = 0;
                myTelemetry1.AxisY[0].MinValue = brakeMin - 10;
                myTelemetry1.AxisY[0].MaxValue = brakeMax + 10;

            }
            else if (telemetryScenariosSelection1 == 4)     // Wheel Slip
            {
                // These counts live only for this view and are rebuilt on every call.
                double brakeWSRear = 0;
                double brakeWSFront = 0;
                int brakeWSRearC = 0;
                int brakeWSFrontC = 0;
                brakeMin = 2000;
                myTelemetry1.AxisY[0].Title = "Wheel Slip";
                for (int i=1; i<distance; i++)
                {
                    // A sample counts for the rear when mR_brk is above 90 and either rear wheel
                    // is below -0.10. It adds at most 1 per sample even when both rear wheels
                    // pass.
                    if (mR_brk[i] > 90) 
                    {
                        if (mR_wheelSlipRL[i] < -0.10 || mR_wheelSlipRR[i] < -0.10) { brakeWSRearC++; }
                    }

                    // The front test is independent of the rear one, so a single sample can raise
                    // both counts.
                    if (mR_brk[i] > 90)
                    {
                        if (mR_wheelSlipFL[i] < -0.10 || mR_wheelSlipFR[i] < -0.10) { brakeWSFrontC++; }
                    }
                    // The raw slip values are plotted whatever mR_brk is; the brake gate only
                    // affects the two counts.
                    SeriesCollectionTelemetry1[0].Values.Add(mR_wheelSlipRL[i]);
                    SeriesCollectionTelemetry1[1].Values.Add(mR_wheelSlipRR[i]);
                    SeriesCollectionTelemetry1[2].Values.Add(mR_wheelSlipFL[i]);
                    SeriesCollectionTelemetry1[3].Values.Add(mR_wheelSlipFR[i]);
                    brakeAgg = brakeAgg + mR_wheelSlipRL[i];
                    brakeAgg = brakeAgg + mR_wheelSlipRR[i];
                    brakeAgg = brakeAgg + mR_wheelSlipFL[i];
                    brakeAgg = brakeAgg + mR_wheelSlipFR[i];

                    brakeMax = Math.Max(brakeMax, mR_wheelSlipRL[i]);
                    brakeMax = Math.Max(brakeMax, mR_wheelSlipRR[i]);
                    brakeMax = Math.Max(brakeMax, mR_wheelSlipFL[i]);
                    brakeMax = Math.Max(brakeMax, mR_wheelSlipFR[i]);

                    // No zero filter here. Every reading, zero and negative ones included, can
                    // lower the minimum from its 2000 ceiling.
                    brakeMin = Math.Min(brakeMin, mR_wheelSlipRL[i]);
                    brakeMin = Math.Min(brakeMin, mR_wheelSlipRR[i]);
                    brakeMin = Math.Min(brakeMin, mR_wheelSlipFL[i]);
                    brakeMin = Math.Min(brakeMin, mR_wheelSlipFR[i]);
                }

                // Shares of braking samples with slip on the front versus the rear. With front
                // count 3 and rear count 1 this gives 75 % and 25 %. If neither count was raised
                // both are 0 %.
                brakeWSFront = ((double)brakeWSFrontC / (double)Math.Max(brakeWSFrontC + brakeWSRearC, 1)) * 100;
                brakeWSRear = ((double)brakeWSRearC / (double)Math.Max(brakeWSFrontC + brakeWSRearC, 1)) * 100;
                lb_Telemetry1_label1.Content = "Wheel Slip Brake Front: " + brakeWSFront.ToString("0.0") + " %";
                lb_Telemetry1_label2.Content = "Wheel Slip Brake Rear: " + brakeWSRear.ToString("0.0") + " %";

                // Divided by all samples, like every other average in this method.
                brakeAvg = (brakeAgg / (distance - 1) / 4);
                lbDiagr1_Avg.Content = "Wheel Slip Avg: " + brakeAvg.ToString("0.0");
                lbDiagr1_Min.Content = "Wheel Slip Min: " + brakeMin.ToString("0.0");
                lbDiagr1_Max.Content = "Wheel Slip Max: " + brakeMax.ToString("0.0");
                lbDiagr1_100.Content = "";
                lbDiagr1_80.Content= "";
                myTelemetry1.AxisY[0].Sections[0].Value = 0;
                myTelemetry1.AxisY[0].Sections[0].SectionWidth = 0;
                // The padding is proportional to the size of the value, so with a min of -0.5 the
                // lower bound is -0.5 - 0.1 = -0.6, below the minimum whatever its sign.
                myTelemetry1.AxisY[0].MinValue = brakeMin - Math.Abs(brakeMin * 0.2);
                // Because the maximum starts at 0, all-negative slip leaves it at 0, and the upper
                // bound is then 0 as well.
                myTelemetry1.AxisY[0].MaxValue = brakeMax + Math.Abs(brakeMax * 0.1);
                
            }
            else if (telemetryScenariosSelection1 == 5)        // Wheel Speed
            {
                // Starts at 200 as a ceiling. Only positive speeds can lower it, and it stays 200
                // if none is positive.
                suspMin = 200;
                myTelemetry1.AxisY[0].Title = "Wheel Speed";
                for (int i=1; i<distance; i++)
                {
                    SeriesCollectionTelemetry1[0].Values.Add(mR_wheelSpeedRL[i]);
                    SeriesCollectionTelemetry1[1].Values.Add(mR_wheelSpeedRR[i]);
                    SeriesCollectionTelemetry1[2].Values.Add(mR_wheelSpeedFL[i]);
                    SeriesCollectionTelemetry1[3].Values.Add(mR_wheelSpeedFR[i]);
                    suspAgg = suspAgg + mR_wheelSpeedRL[i];
                    suspAgg = suspAgg + mR_wheelSpeedRR[i];
                    suspAgg = suspAgg + mR_wheelSpeedFL[i];
                    suspAgg = suspAgg + mR_wheelSpeedFR[i];

                    suspMax = Math.Max(suspMax, mR_wheelSpeedRL[i]);
                    suspMax = Math.Max(suspMax, mR_wheelSpeedRR[i]);
                    suspMax = Math.Max(suspMax, mR_wheelSpeedFL[i]);
                    suspMax = Math.Max(suspMax, mR_wheelSpeedFR[i]);

                    if (mR_wheelSpeedRL[i] > 0) { suspMin = Math.Min(suspMin, mR_wheelSpeedRL[i]); }
                    if (mR_wheelSpeedRR[i] > 0) { suspMin = Math.Min(suspMin, mR_wheelSpeedRR[i]); }
                    if (mR_wheelSpeedFL[i] > 0) { suspMin = Math.Min(suspMin, mR_wheelSpeedFL[i]); }
                    if (mR_wheelSpeedFR[i] > 0) { suspMin = Math.Min(suspMin, mR_wheelSpeedFR[i]); }
                }

                suspAvg = (suspAgg / (distance - 1) / 4);
                lbDiagr1_Avg.Content = "Wheel Speed Avg: " + suspAvg.ToString("0.0");
                lbDiagr1_Min.Content = "Wheel Speed Min: " + suspMin.ToString("0.0");
                lbDiagr1_Max.Content = "Wheel Speed Max: " + suspMax.ToString("0.0");
                lbDiagr1_100.Content = "";
                lbDiagr1_80.Content= "";
                myTelemetry1.AxisY[0].Sections[0].Value = 0;
                myTelemetry1.AxisY[0].Sections[0].SectionWidth = 0;
                // Padding is 10 % of each bound. A minimum of 100 and a maximum of 300 give an
                // axis from 90 to 330.
                myTelemetry1.AxisY[0].MinValue = suspMin - ((suspMin * 0.10));
                myTelemetry1.AxisY[0].MaxValue = suspMax + ((suspMax * 0.10));

            }
            else if (telemetryScenariosSelection1 == 6)     // Lap Time      
            {
                // Starts at 200 as a ceiling. Unlike the other views, zero readings are not
                // skipped.
                suspMin = 200;
                myTelemetry1.AxisY[0].Title = "Lap Time";
                for (int i=1; i<distance; i++)
                {
                    // Only series 0 gets points here. Series 1..3 stay empty from the clear at the
                    // top.
                    SeriesCollectionTelemetry1[0].Values.Add(mR_Lap_t[i]);
                    suspMax = Math.Max(suspMax, mR_Lap_t[i]);
                    suspMin = Math.Min(suspMin, mR_Lap_t[i]);
                }

                // label2 keeps the blank set at the top, and the lbDiagr1 summary labels are
                // blanked for this view.
                lb_Telemetry1_label1.Content = "Distance: " + distance.ToString("0.0") + " m";
                lbDiagr1_Avg.Content = "";
                lbDiagr1_Min.Content = "";
                lbDiagr1_Max.Content = "";
                lbDiagr1_100.Content = "";
                lbDiagr1_80.Content= "";
                myTelemetry1.AxisY[0].Sections[0].Value = 0;
                myTelemetry1.AxisY[0].Sections[0].SectionWidth = 0;
                // The same 10 % padding as the wheel speed view. With lap times from 80 to 95, the
                // axis runs from 72 to 104.5.
                myTelemetry1.AxisY[0].MinValue = suspMin - ((suspMin * 0.10));
                myTelemetry1.AxisY[0].MaxValue = suspMax + ((suspMax * 0.10));

            }

            // A plain if rather than part of the else-if chain. A value of 7 matches none of the
            // branches above, so only this block runs.
            if (telemetryScenariosSelection1 == 7)           // Tyre Pressure
            {
                // Starts at 200 as a ceiling for the pressure minimum.
                tyreSurTMin = 200;
                myTelemetry1.AxisY[0].Title = "Tyre pressures in PSI";
                for (int i=1; i<distance; i++)
                {
                    SeriesCollectionTelemetry1[0].Values.Add(mR_tyrePressureRL[i]);
                    SeriesCollectionTelemetry1[1].Values.Add(mR_tyrePressureRR[i]);
                    SeriesCollectionTelemetry1[2].Values.Add(mR_tyrePressureFL[i]);
                    SeriesCollectionTelemetry1[3].Values.Add(mR_tyrePressureFR[i]);

                    tyreSurTMax = Math.Max(tyreSurTMax, mR_tyrePressureRL[i]);
                    tyreSurTMax = Math.Max(tyreSurTMax, mR_tyrePressureRR[i]);
                    tyreSurTMax = Math.Max(tyreSurTMax, mR_tyrePressureFL[i]);
                    tyreSurTMax = Math.Max(tyreSurTMax, mR_tyrePressureFR[i]);

                    // The positive gate works as in the surface view: zero pressures stay out of
                    // the sum and the minimum, while the maximum above takes every reading.
                    if (mR_tyrePressureRL[i] > 0){ tyreSurTAgg = tyreSurTAgg + mR_tyrePressureRL[i]; tyreSurTMin = Math.Min(tyreSurTMin, mR_tyrePressureRL[i]); if (mR_tyrePressureRL[i] < 80) { tyreSurTBelow80++; } }
                    if (mR_tyrePressureRR[i] > 0){ tyreSurTAgg = tyreSurTAgg + mR_tyrePressureRR[i]; tyreSurTMin = Math.Min(tyreSurTMin, mR_tyrePressureRR[i]); if (mR_tyrePressureRR[i] < 80) { tyreSurTBelow80++; } }
                    if (mR_tyrePressureFL[i] > 0){ tyreSurTAgg = tyreSurTAgg + mR_tyrePressureFL[i]; tyreSurTMin = Math.Min(tyreSurTMin, mR_tyrePressureFL[i]); if (mR_tyrePressureFL[i] < 80) { tyreSurTBelow80++; } }
                    if (mR_tyrePressureFR[i] > 0){ tyreSurTAgg = tyreSurTAgg + mR_tyrePressureFR[i]; tyreSurTMin = Math.Min(tyreSurTMin, mR_tyrePressureFR[i]); if (mR_tyrePressureFR[i] < 80) { tyreSurTBelow80++; }  }

                    if (mR_tyrePressureRL[i] > 100) { tyreSurTAbove100++; }
                    if (mR_tyrePressureRR[i] > 100) { tyreSurTAbove100++; }
                    if (mR_tyrePressureFL[i] > 100) { tyreSurTAbove100++; }
                    if (mR_tyrePressureFR[i] > 100) { tyreSurTAbove100++; }
                    
                }

                // Zero readings still count in the divisor. With distance = 3, all wheels at 22 in
                // sample 1 and 0 in sample 2, the average is 88/2/4 = 11.
                tyreSurTAvg = (tyreSurTAgg / (distance - 1) / 4);
                tyreSurTAbove100 = (tyreSurTAbove100 / (distance - 1) / 4) * 100;
                tyreSurTBelow80 = (tyreSurTBelow80 / (distance - 1) / 4) * 100;
                lbDiagr1_Avg.Content = "Pressure Avg: " + tyreSurTAvg.ToString("0.0") + " PSI";
                lbDiagr1_Min.Content = "Pressure Min: " + tyreSurTMin.ToString("0.0") + " PSI";
                lbDiagr1_Max.Content = "Pressure Max: " + tyreSurTMax.ToString("0.0") + " PSI";
                lbDiagr1_100.Content = "";
                lbDiagr1_80.Content= "";
                myTelemetry1.AxisY[0].Sections[0].Value = 0;
                myTelemetry1.AxisY[0].Sections[0].SectionWidth = 0;
                // Fixed padding of 0.3 PSI. A minimum of 21.5 and a maximum of 23 give an axis
                // from 21.2 to 23.3.
                myTelemetry1.AxisY[0].MinValue = tyreSurTMin - 0.3;
                myTelemetry1.AxisY[0].MaxValue = tyreSurTMax + 0.3;
            }
            // Runs after every branch, so the chart redraws with the refilled series and the new
            // axis title, limits and section.
            myTelemetry1.Update();
        }
    }
}
