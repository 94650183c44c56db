/*
 * Plots the selected lap telemetry on the myTelemetryEPMGear chart, redrawing it from the mR_
 * arrays each time updateDiagram2 runs. updateDiagram2 first clears all eight series, then reads
 * telemetryScenariosSelection2. Mode 0 draws engine RPM against speed, one series per gear. Modes
 * 1–8 hand a tyre temperature array and the g-force array to drawScatter, which plots the points,
 * fits a curve to the peak loads and returns the temperature for the label. Modes 9–12 hand tyre
 * pressure to drawScatterP. Every loop runs over the shared distance count, so each array it reads
 * must hold at least that many samples.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using LiveCharts.Wpf;
using LiveCharts;
using LiveCharts.Defaults;
using static TeamTelemetry_F1_2022.MainWindow;
using System.Linq;
using Microsoft.Win32;
using TeamTelemetry_F1_2022.Classes;

namespace TeamTelemetry_F1_2022
{
    public partial class TabWindow : Window
    {
        // function to draw diagram for g-force vs. tyre temperature
        private string drawScatter(double[] xDataValues, double[] yDataValues, int tempStart, int tempRange, int posGraph)
        {
            // define variables for processing
            double[] tempMaxValuesY = new double[tempStart + tempRange];
            // startTemp and endTemp are offsets from tempStart, not absolute temperatures. index
            // stays -1 unless the fitted curve finds a positive peak, which makes the method
            // return "-".
            int endTemp = 0;
            int startTemp = 0;
            int index = -1;

            // Slots in tempMaxValuesY are indexed by absolute temperature j, so entries below
            // tempStart are never read by the passes below.
            for (int i = 0; i < tempRange; i++)
            {
                tempMaxValuesY[i] = 0;
            }

            for (int i = 0; i < distance; i++)
            {

                for (int j = tempStart; j < (tempStart + tempRange); j++)
                {
                    // Exact equality against whole numbers, so only integer temperatures are
                    // collected: a sample at 85.0 matches j = 85, while one at 85.4 matches no j
                    // and is neither plotted nor counted.
                    if (xDataValues[i] == j)
                    {
                        // collect max. Y-Value for X-Axis
                        if (yDataValues[i] > tempMaxValuesY[j])
                        {
                            // Slots start at 0, so only positive loads can become a maximum; a
                            // temperature whose samples are all at or below 0 g keeps 0 and is
                            // skipped in the regression pass.
                            tempMaxValuesY[j] = yDataValues[i];
                        }

                        SeriesCollectionTelemetryEPMGear[posGraph].Values.Add(new ScatterPoint(
                        xDataValues[i],
                        yDataValues[i]));
                    }
                }
            }

            // initialise parameter for polynomal regression
            List<double> yValue = new List<double>();
            List<double> xValue = new List<double>();

            // sort data for regression and find start and end temperature of regression graph
            bool inRange = false;
            // Scans the window in ascending offset order, so startTemp is the first and endTemp
            // the last offset with a positive peak. Gaps in between are skipped, not filled.
            for (int i = 0; i < tempRange; i++)
            {
                if (tempMaxValuesY[tempStart + i] > 0)
                {
                    if (!inRange)
                    {
                        startTemp = i;
                        inRange = true;
                    }
                    endTemp = i;

                    // Series 5 shows the per-temperature peaks that feed the fit, plotted at the
                    // absolute temperature tempStart + i.
                    SeriesCollectionTelemetryEPMGear[5].Values.Add(new ScatterPoint(
                    System.Convert.ToDouble(tempStart + i),
                    tempMaxValuesY[tempStart + i]));

                    // The fit works in offsets, for example 15 for 85 °C with tempStart 70, which
                    // is why the fitted curve is later plotted at tempStart + i.
                    xValue.Add(System.Convert.ToDouble(i));
                    yValue.Add(tempMaxValuesY[tempStart + i]);
                }
            }

            double[] xValueFit = xValue.ToArray();
            double[] yValueFit = yValue.ToArray();

            // send data to regression maker and draw regression graph
            if(xValueFit.Length > 5)
            {
                // MathNet returns the coefficients lowest order first, so p[0] is the constant
                // term and p[5] multiplies the fifth power, matching the sum below.
                double[] p = MathNet.Numerics.Fit.Polynomial(xValueFit, yValueFit, 5);

                double bestFittedLoad = 0;

                // Evaluates the curve in 0.2-degree steps from startTemp up to, but not including,
                // endTemp. With offsets 3 to 40 it samples 3.0, 3.2, … up to about 39.8.
                for (double i = startTemp; i < endTemp; i += 0.2)
                {
                    double x = p[0] + p[1] * i + p[2] * System.Math.Pow(i, 2) + p[3] * System.Math.Pow(i, 3) + p[4] * System.Math.Pow(i, 4) + p[5] * System.Math.Pow(i, 5);

                    // The peak only replaces the running best when the fitted load is above zero,
                    // so a curve that stays at or below 0 g finds no best temperature.
                    if (x > bestFittedLoad)
                    {
                        // The cast truncates, so a peak found at offset 17.4 gives index 17 and,
                        // with tempStart 70, a returned "87".
                        index = (int)i;
                        bestFittedLoad = x;
                    }
                    
                    SeriesCollectionTelemetryEPMGear[6].Values.Add(new ScatterPoint(
                    tempStart + i,
                    x));
                }
            }

            //set range of diagram dynamically
            myTelemetryEPMGear.AxisX[0].MinValue = System.Convert.ToDouble(tempStart + startTemp - 5);
            // Pads the x axis by 5 degrees each side of the peak range: offsets 3 to 40 with
            // tempStart 70 give 68 to 115. With no positive peaks both offsets stay 0, giving 65
            // to 75.
            myTelemetryEPMGear.AxisX[0].MaxValue = System.Convert.ToDouble(tempStart + endTemp + 5);

            //return best tyre temperature, "-" when there is none
            return index < 0 ? "-" : (tempStart + index).ToString();
        }

        /// <summary>
        /// Plots pressure against load at 0.01 resolution and fits the x axis to the span of
        /// matched pressures. No curve is fitted, and endTemp keeps its initial 0, so the returned
        /// value is tempStart.
        /// </summary>
        private int drawScatterP(double[] xDataValues, double[] yDataValues, int tempStart, int tempRange, int posGraph)
        {
            double[] tempMaxValuesY = new double[tempStart + tempRange];
            int endTemp = 0;
            // startTemp and max act as running minimum and maximum of matched x values, seeded so
            // that the first match replaces both.
            double startTemp = 99;

            double max = 0;

            for (int i = 0; i < tempRange; i++)
            {
                tempMaxValuesY[i] = 0;
            }

            for (int i = 0; i < distance; i++)
            {

                // Steps j by 0.01 across the window; with tempStart 19 and tempRange 10 that is
                // about a thousand candidates per sample, covering 19.00 to roughly 28.99.
                for (double j = tempStart; j < (tempStart + tempRange); j += 0.01)
                {
                    // Both sides are rounded to two decimals because j gathers floating-point
                    // error as it is stepped: a pressure of 21.237 rounds to 21.24 and matches the
                    // j that rounds to 21.24. A sample is plotted once for each j whose rounded
                    // value equals its own.
                    if (System.Math.Round(xDataValues[i],2) == System.Math.Round(j,2))
                    {
                        if (xDataValues[i] > max)
                        {
                            max = xDataValues[i];
                        }

                        if (xDataValues[i] < startTemp)
                        {
                            startTemp = xDataValues[i];
                        }

                        SeriesCollectionTelemetryEPMGear[posGraph].Values.Add(new ScatterPoint(
                        xDataValues[i],
                        yDataValues[i]));
                    }
                }
            }

            // If nothing matched, the axis spans the whole window.
            if (startTemp > max) { startTemp = tempStart; max = tempStart + tempRange; }
            // Pads the axis by 0.2 on each side, so matches from 20.5 to 23.1 give an axis from
            // 20.3 to 23.3.
            myTelemetryEPMGear.AxisX[0].MinValue = startTemp - 0.2;
            myTelemetryEPMGear.AxisX[0].MaxValue = max + 0.2;

            return (tempStart + endTemp);
        }


        // function to draw all diagrams depending on selection
        public void updateDiagram2()
        {
            // initial values for tyre temperature display in diagram
            int start_Temp = 70;
            // With start 70 and range 60, the temperature modes examine the whole degrees 70
            // through 129.
            int range_Temp = 60;

            // clean diagram
            if (SeriesCollectionTelemetryEPMGear[0].Values.Count > 0) { SeriesCollectionTelemetryEPMGear[0].Values.Clear(); }
            // Every mode adds to these same eight series, so without clearing them the points from
            // the previous selection would stay on the chart.
            if (SeriesCollectionTelemetryEPMGear[1].Values.Count > 0) { SeriesCollectionTelemetryEPMGear[1].Values.Clear(); }
            if (SeriesCollectionTelemetryEPMGear[2].Values.Count > 0) { SeriesCollectionTelemetryEPMGear[2].Values.Clear(); }
            if (SeriesCollectionTelemetryEPMGear[3].Values.Count > 0) { SeriesCollectionTelemetryEPMGear[3].Values.Clear(); }
            if (SeriesCollectionTelemetryEPMGear[4].Values.Count > 0) { SeriesCollectionTelemetryEPMGear[4].Values.Clear(); }
            if (SeriesCollectionTelemetryEPMGear[5].Values.Count > 0) { SeriesCollectionTelemetryEPMGear[5].Values.Clear(); }
            if (SeriesCollectionTelemetryEPMGear[6].Values.Count > 0) { SeriesCollectionTelemetryEPMGear[6].Values.Clear(); }
            if (SeriesCollectionTelemetryEPMGear[7].Values.Count > 0) { SeriesCollectionTelemetryEPMGear[7].Values.Clear(); }

            // Mode 0 uses fixed axes and clears the best-temperature label, since this view
            // computes no best temperature.
            if (telemetryScenariosSelection2 == 0)
            {
                lb_tyreTempBest.Content = "";
                myTelemetryEPMGear.AxisY[0].MinValue = 450;
                myTelemetryEPMGear.AxisY[0].MaxValue = 13500;
                myTelemetryEPMGear.AxisX[0].MinValue = 0;
                myTelemetryEPMGear.AxisX[0].MaxValue = 350;
                myTelemetryEPMGear.AxisY[0].Title = "RPM";
                myTelemetryEPMGear.AxisX[0].Title = "Vehicle Speed";

                for (int i = 0; i < distance; i++)
                {
                    // Gears 1 to 8 map to series 0 to 7; a sample with any other gear value is not
                    // plotted.
                    if (mR_gear[i] == 1)
                    {
                        SeriesCollectionTelemetryEPMGear[0].Values.Add(new ScatterPoint(
                            mR_veh[i],
                            mR_engine[i]));
                    }
                    if (mR_gear[i] == 2)
                    {
                        SeriesCollectionTelemetryEPMGear[1].Values.Add(new ScatterPoint(
                            mR_veh[i],
                            mR_engine[i]));
                    }
                    if (mR_gear[i] == 3)
                    {
                        SeriesCollectionTelemetryEPMGear[2].Values.Add(new ScatterPoint(
                            mR_veh[i],
                            mR_engine[i]));
                    }
                    if (mR_gear[i] == 4)
                    {
                        SeriesCollectionTelemetryEPMGear[3].Values.Add(new ScatterPoint(
                            mR_veh[i],
                            mR_engine[i]));
                    }
                    if (mR_gear[i] == 5)
                    {
                        SeriesCollectionTelemetryEPMGear[4].Values.Add(new ScatterPoint(
                            mR_veh[i],
                            mR_engine[i]));
                    }
                    if (mR_gear[i] == 6)
                    {
                        SeriesCollectionTelemetryEPMGear[5].Values.Add(new ScatterPoint(
                            mR_veh[i],
                            mR_engine[i]));
                    }
                    if (mR_gear[i] == 7)
                    {
                        SeriesCollectionTelemetryEPMGear[6].Values.Add(new ScatterPoint(
                            mR_veh[i],
                            mR_engine[i]));
                    }
                    if (mR_gear[i] == 8)
                    {
                        SeriesCollectionTelemetryEPMGear[7].Values.Add(new ScatterPoint(
                            mR_veh[i],
                            mR_engine[i]));
                    }
                }
            }
            else if (telemetryScenariosSelection2 == 1)
            {
                // Modes 1–8 share a fixed -3 to 8 g y axis; drawScatter sets the x axis range from
                // the data it finds.
                myTelemetryEPMGear.AxisY[0].MinValue = -3;
                myTelemetryEPMGear.AxisY[0].MaxValue = 8;
                myTelemetryEPMGear.AxisY[0].Title = "g";
                myTelemetryEPMGear.AxisX[0].Title = "Tyre Surface Temperature FL";
                // The corner picks the raw-point series: FL 0, FR 1, RL 2, RR 3, for both surface
                // and inner temperatures. drawScatter also writes series 5 and 6, so those stay
                // free in these modes.
                lb_tyreTempBest.Content = "Best Tyre Temperature at: " + drawScatter(mR_tempSurfaceFL, mR_gGes, start_Temp, range_Temp, 0) + " °C";
            }
            else if (telemetryScenariosSelection2 == 2)
            {
                myTelemetryEPMGear.AxisY[0].MinValue = -3;
                myTelemetryEPMGear.AxisY[0].MaxValue = 8;
                myTelemetryEPMGear.AxisY[0].Title = "g";
                myTelemetryEPMGear.AxisX[0].Title = "Tyre Surface Temperature FR";
                lb_tyreTempBest.Content = "Best Tyre Temperature at: " + drawScatter(mR_tempSurfaceFR, mR_gGes, start_Temp, range_Temp, 1) + " °C";
            }
            else if (telemetryScenariosSelection2 == 3)
            {
                myTelemetryEPMGear.AxisY[0].MinValue = -3;
                myTelemetryEPMGear.AxisY[0].MaxValue = 8;
                myTelemetryEPMGear.AxisY[0].Title = "g";
                myTelemetryEPMGear.AxisX[0].Title = "Tyre Surface Temperature RL";
                lb_tyreTempBest.Content = "Best Tyre Temperature at: " + drawScatter(mR_tempSurfaceRL, mR_gGes, start_Temp, range_Temp, 2) + " °C";
            }
            else if (telemetryScenariosSelection2 == 4)
            {
                myTelemetryEPMGear.AxisY[0].MinValue = -3;
                myTelemetryEPMGear.AxisY[0].MaxValue = 8;
                myTelemetryEPMGear.AxisY[0].Title = "g";
                myTelemetryEPMGear.AxisX[0].Title = "Tyre Surface Temperature RR";
                lb_tyreTempBest.Content = "Best Tyre Temperature at: " + drawScatter(mR_tempSurfaceRR, mR_gGes, start_Temp, range_Temp, 3) + " °C";
            }
            else if (telemetryScenariosSelection2 == 5)
            {
                myTelemetryEPMGear.AxisY[0].MinValue = -3;
                myTelemetryEPMGear.AxisY[0].MaxValue = 8;
                myTelemetryEPMGear.AxisY[0].Title = "g";
                myTelemetryEPMGear.AxisX[0].Title = "Tyre Inner Temperature FL";
                // Inner temperatures go through the same window, fit and series as the surface
                // ones; only the source array and the axis title differ.
                lb_tyreTempBest.Content = "Best Tyre Temperature at: " + drawScatter(mR_tempInnerFL, mR_gGes, start_Temp, range_Temp, 0) + " °C";
            }
            else if (telemetryScenariosSelection2 == 6)
            {
                myTelemetryEPMGear.AxisY[0].MinValue = -3;
                myTelemetryEPMGear.AxisY[0].MaxValue = 8;
                myTelemetryEPMGear.AxisY[0].Title = "g";
                myTelemetryEPMGear.AxisX[0].Title = "Tyre Inner Temperature FR";
                lb_tyreTempBest.Content = "Best Tyre Temperature at: " + drawScatter(mR_tempInnerFR, mR_gGes, start_Temp, range_Temp, 1) + " °C";
            }
            else if (telemetryScenariosSelection2 == 7)
            {
                myTelemetryEPMGear.AxisY[0].MinValue = -3;
                myTelemetryEPMGear.AxisY[0].MaxValue = 8;
                myTelemetryEPMGear.AxisY[0].Title = "g";
                myTelemetryEPMGear.AxisX[0].Title = "Tyre Inner Temperature RL";
                lb_tyreTempBest.Content = "Best Tyre Temperature at: " + drawScatter(mR_tempInnerRL, mR_gGes, start_Temp, range_Temp, 2) + " °C";
            }
            else if (telemetryScenariosSelection2 == 8)
            {
                myTelemetryEPMGear.AxisY[0].MinValue = -3;
                myTelemetryEPMGear.AxisY[0].MaxValue = 8;
                myTelemetryEPMGear.AxisY[0].Title = "g";
                myTelemetryEPMGear.AxisX[0].Title = "Tyre Inner Temperature RR";
                lb_tyreTempBest.Content = "Best Tyre Temperature at: " + drawScatter(mR_tempInnerRR, mR_gGes, start_Temp, range_Temp, 3) + " °C";
            }
            else if (telemetryScenariosSelection2 == 9)
            {
                // Pressure values lie in a narrower band, so the window is replaced by 19 to 29
                // before drawScatterP is called.
                start_Temp = 19;
                range_Temp = 10;

                myTelemetryEPMGear.AxisY[0].MinValue = -3;
                myTelemetryEPMGear.AxisY[0].MaxValue = 8;
                myTelemetryEPMGear.AxisY[0].Title = "g";
                myTelemetryEPMGear.AxisX[0].Title = "Tyre Pressure FL";
                // All four pressure modes draw into series 3.
                lb_tyreTempBest.Content = "Best Tyre Temperature at: " + drawScatterP(mR_tyrePressureFL, mR_gGes, start_Temp, range_Temp, 3) + " °C";
                // Overwrites the text just built, so the label stays blank in the pressure views
                // while drawScatterP still plots the points and sets the x axis.
                lb_tyreTempBest.Content = "";
            }
            else if (telemetryScenariosSelection2 == 10)
            {
                start_Temp = 19;
                range_Temp = 10;

                myTelemetryEPMGear.AxisY[0].MinValue = -3;
                myTelemetryEPMGear.AxisY[0].MaxValue = 8;
                myTelemetryEPMGear.AxisY[0].Title = "g";
                myTelemetryEPMGear.AxisX[0].Title = "Tyre Pressure FR";
                // Same flow as the FL pressure view with the FR pressure array.
                lb_tyreTempBest.Content = "Best Tyre Temperature at: " + drawScatterP(mR_tyrePressureFR, mR_gGes, start_Temp, range_Temp, 3) + " °C";
                lb_tyreTempBest.Content = "";
            }
            else if (telemetryScenariosSelection2 == 11)
            {
                start_Temp = 19;
                range_Temp = 10;

                myTelemetryEPMGear.AxisY[0].MinValue = -3;
                myTelemetryEPMGear.AxisY[0].MaxValue = 8;
                myTelemetryEPMGear.AxisY[0].Title = "g";
                myTelemetryEPMGear.AxisX[0].Title = "Tyre Pressure RL";
                // Same flow with the RL pressure array; the label again ends empty.
                lb_tyreTempBest.Content = "Best Tyre Temperature at: " + drawScatterP(mR_tyrePressureRL, mR_gGes, start_Temp, range_Temp, 3) + " °C";
                lb_tyreTempBest.Content = "";
            }
            else if (telemetryScenariosSelection2 == 12)
            {
                start_Temp = 19;
                range_Temp = 10;

                myTelemetryEPMGear.AxisY[0].MinValue = -3;
                myTelemetryEPMGear.AxisY[0].MaxValue = 8;
                myTelemetryEPMGear.AxisY[0].Title = "g";
                myTelemetryEPMGear.AxisX[0].Title = "Tyre Pressure RR";
                // Same flow with the RR pressure array; series 3 and the 19 to 29 window are
                // shared with the other pressure views.
                lb_tyreTempBest.Content = "Best Tyre Temperature at: " + drawScatterP(mR_tyrePressureRR, mR_gGes, start_Temp, range_Temp, 3) + " °C";
                lb_tyreTempBest.Content = "";
            }
        }
    }
}
