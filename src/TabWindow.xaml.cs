/*
 * Sets up the window's starting state in one constructor pass. First it allocates fixed-size
 * sample buffers, fills the option lists for three telemetry scenario pickers and gives the
 * selection, query and best-time fields their first values. Only after InitializeComponent has
 * created the named XAML controls does it blank the labels and install a LiveCharts
 * SeriesCollection behind each chart. Most charts follow one pattern: build series with titles,
 * colours and placeholder points, store the collection in a window property, turn off chart
 * animations, then empty the series so only the styling remains. Any code that fills a chart by
 * series index depends on the order in which each collection lists its series.
 */
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using MahApps.Metro.IconPacks;
using MaterialDesignThemes.Wpf;
using MySqlConnector;
using Newtonsoft.Json;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Security;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using DataGrid = System.Windows.Controls.DataGrid;
using DataGridRow = System.Windows.Controls.DataGridRow;
using MessageBox = System.Windows.MessageBox;
using Path = System.IO.Path;
using TextBox = System.Windows.Controls.TextBox;

namespace TeamTelemetry_F1_2022
{
    /// <summary>
    /// Interaction logic for TabWindow.xaml
    /// </summary>
    public partial class TabWindow : Window
    {
        /// <summary>
        /// Runs in three phases whose order matters. Plain fields come first, then
        /// InitializeComponent creates the controls, then controls and chart collections are
        /// touched. Named controls such as lb_bestLapTime or myChartFuel are null until
        /// InitializeComponent has run, so moving any control access above that call throws a
        /// NullReferenceException.
        /// </summary>
        public TabWindow()
        {
            // Every buffer from here down to mRd_susFR holds 100000 doubles, so valid indices are
            // 0 to 99999 and every element starts at 0.0. There are 59 such arrays at 8 bytes per
            // element, so 59 × 100000 × 8 = 47,200,000 bytes, about 47 MB, is allocated each time
            // a window is constructed. Writing at index 100000 or beyond throws
            // IndexOutOfRangeException.
            mB1_GPU        = new double[100000];
            mB2_GPU        = new double[100000];
            mB1_GPUPower   = new double[100000];
            mB2_GPUPower   = new double[100000];
            mB1_CPUUsage   = new double[100000];
            mB2_CPUUsage   = new double[100000];
            mB1_FPS        = new double[100000];
            mB2_FPS        = new double[100000];
            mB1_GPUTemp    = new double[100000];
            mB2_GPUTemp    = new double[100000];
            mB1_GPUTempH   = new double[100000];
            mB2_GPUTempH   = new double[100000];
            // The mR_ buffers below use the same 100000-element size as the mB1_ and mB2_ pairs
            // above. An index that is valid for one of these arrays is therefore valid for all of
            // them.
            mR_sector      = new double[100000];
            mR_Lap_t       = new double[100000];
            mR_engine      = new double[100000];
            mR_veh         = new double[100000];
            mR_app         = new double[100000];
            mR_gear        = new double[100000];
            mR_brk         = new double[100000];
            mR_susFL       = new double[100000];
            mR_susFR       = new double[100000];
            mR_susVelRR    = new double[100000];
            mR_susVelRL    = new double[100000];
            mR_susVelFL    = new double[100000];
            mR_susVelFR    = new double[100000];
            mR_gLat        = new double[100000];
            mR_gLon        = new double[100000];
            mR_gVer        = new double[100000];
            mR_yaw         = new double[100000];
            mR_pitch       = new double[100000];
            mR_roll        = new double[100000];
            mR_gGes        = new double[100000];
            mR_tempSurfaceRR   = new double[100000];
            mR_tempSurfaceRL   = new double[100000];
            mR_tempSurfaceFL   = new double[100000];
            mR_tempSurfaceFR   = new double[100000];
            mR_tempInnerRR   = new double[100000];
            mR_tempInnerRL   = new double[100000];
            mR_tempInnerFL   = new double[100000];
            mR_tempInnerFR   = new double[100000];
            mR_tyrePressureRR        = new double[100000];
            mR_tyrePressureRL        = new double[100000];
            mR_tyrePressureFL        = new double[100000];
            mR_tyrePressureFR        = new double[100000];
            mR_brakeRR        = new double[100000];
            mR_brakeRL        = new double[100000];
            mR_brakeFL        = new double[100000];
            mR_brakeFR        = new double[100000];
            mR_wheelSlipRR        = new double[100000];
            mR_wheelSlipRL        = new double[100000];
            mR_wheelSlipFL        = new double[100000];
            mR_wheelSlipFR        = new double[100000];
            mR_wheelSpeedRR        = new double[100000];
            mR_wheelSpeedRL        = new double[100000];
            mR_wheelSpeedFL        = new double[100000];
            mR_wheelSpeedFR        = new double[100000];
            mRd_susRR      = new double[100000];
            mRd_susFL      = new double[100000];
            mRd_susFR      = new double[100000];

            // All three scenario selections start at 1 before any control exists. The lists built
            // below are zero-based, so a selection used directly as a list index would refer to
            // the second entry of its list.
            telemetryScenariosSelection1 = 1;
            telemetryScenariosSelection2 = 1;
            telemetryScenariosSelection3 = 1;

            // Holds eight colours, so valid indices are 0 to 7. Any index taken modulo
            // colorArray.Length stays in range, for example 9 % 8 = 1 gives Red.
            colorArray = new System.Windows.Media.Color[] { System.Windows.Media.Colors.LightBlue, System.Windows.Media.Colors.Red, System.Windows.Media.Colors.Yellow, System.Windows.Media.Colors.White, System.Windows.Media.Colors.Violet, System.Windows.Media.Colors.Aqua, System.Windows.Media.Colors.DeepSkyBlue, System.Windows.Media.Colors.Pink };

            // Builds the first picker's options: eight entries, indices 0 to 7, in the order
            // added. The field is given this same List object, not a copy, so later changes
            // through either reference are visible through the other.
            List<string> telemetryScenarios = new List<string>();
            telemetryScenarios.Add("Suspension");
            telemetryScenarios.Add("Surface Tyre Temp");
            telemetryScenarios.Add("Inner TyreTemp");
            telemetryScenarios.Add("Brake Temperatures");
            telemetryScenarios.Add("Wheel Slip");
            telemetryScenarios.Add("Wheel Speed");
            telemetryScenarios.Add("Lap Time");
            telemetryScenarios.Add("Tyre Pressures");
            telemetryScenarios1 = telemetryScenarios;

            // Builds the second picker's options: 13 entries, indices 0 to 12. The first entry
            // pairs engine speed with gear, and the next twelve pair g with each tyre's surface
            // temperature, inner temperature and pressure, in FL, FR, RL, RR order within each
            // group.
            List<string> telemetryScenarios2 = new List<string>();
            telemetryScenarios2.Add("Engine Speed vs Gear");
            telemetryScenarios2.Add("g vs SurfaceTyreTemp FL");
            telemetryScenarios2.Add("g vs SurfaceTyreTemp FR");
            telemetryScenarios2.Add("g vs SurfaceTyreTemp RL");
            telemetryScenarios2.Add("g vs SurfaceTyreTemp RR");
            telemetryScenarios2.Add("g vs InnerTyreTemp FL");
            telemetryScenarios2.Add("g vs InnerTyreTemp FR");
            telemetryScenarios2.Add("g vs InnerTyreTemp RL");
            telemetryScenarios2.Add("g vs InnerTyreTemp RR");
            telemetryScenarios2.Add("g vs TyrePressure FL");
            telemetryScenarios2.Add("g vs TyrePressure FR");
            telemetryScenarios2.Add("g vs TyrePressure RL");
            telemetryScenarios2.Add("g vs TyrePressure RR");
            // The local variable has the same name as the field, so the this. qualifier is what
            // assigns the field. Without it the local would be assigned to itself and the field
            // would stay unset.
            this.telemetryScenarios2 = telemetryScenarios2;

            // The third picker gets only two entries, indices 0 and 1. A selection of 1 therefore
            // points at the last entry.
            List<string> telemetryScenarios3 = new List<string>();
            telemetryScenarios3.Add("App / Brake");
            telemetryScenarios3.Add("Engine Speed / Gear");

            this.telemetryScenarios3 = telemetryScenarios3;



            // Gives the career query a starting text that selects every column of every row in the
            // Career table. Anything that re-runs lastSQLCommand before another query is stored
            // will run this one.
            lastSQLCommand = "SELECT * FROM Career;";
            // Starts as an empty list rather than null, so Count is 0 and iterating it runs zero
            // times until items are added.
            selectedCareerItems = new List<CareerHistory>();

            // Both minimum trackers start at 999 instead of 0. A comparison such as value < T2min
            // then holds for any first value below 999, whereas a start of 0 would never be
            // undercut by positive values.
            T2min = 999;
            T2minH = 999;
            // These are empty strings rather than null, so calls such as Equals, Length or
            // concatenation on them work before any session or career selection is made.
            tempCareerSessionSelection = "";
            sessionIdSelected = "";
            // The two lap-time buffers are ten times smaller than the sample buffers: 10000
            // entries each, indices 0 to 9999, all starting at 0.0.
            RLapTime = new double[10000];
            PLapTime = new double[10000];

            // Creates the controls declared in TabWindow.xaml and assigns the named fields.
            // Everything below that touches a control relies on this call having run.
            InitializeComponent();
            // Makes the window its own binding source, so XAML bindings resolve property paths
            // such as SeriesCollectionFuel or YFormatter against this instance.
            DataContext = this;

            // The collection is created with one placeholder row and then emptied at once. Because
            // it holds exactly that one row at this point, the Count check below is true and Clear
            // runs, leaving an empty collection of TopSpeed.
            ObservableCollection<TopSpeed> newSpeedDataTable = new ObservableCollection<TopSpeed>() { (new TopSpeed { DriverPos = 1, DriverName = "NewTexyt", topSpeed = "242" })};

            topSpeedInfoTable = newSpeedDataTable;
            if (topSpeedInfoTable.Count > 0)
            {
                topSpeedInfoTable.Clear();
            }
                        
            // Binds the list to the ObservableCollection itself, not a snapshot. Later Add, Remove
            // or Clear calls on topSpeedInfoTable are reflected in lst_raceStatsTab without
            // resetting ItemsSource.
            lst_raceStatsTab.ItemsSource = topSpeedInfoTable;
            // Shows a fixed prefix until the remaining time is known. The best-time labels that
            // follow are blanked so no designer text is visible before data arrives.
            lb_m_sessionTimeLeft.Content = "Time remaining: ";

            lb_bestLapTime.Content = "";
            lb_bestLapTimeDriver.Content = "";
            lb_S1_VeryBest.Content = "";
            lb_S1_VeryBestDriver.Content = "";
            lb_S2_VeryBest.Content = "";
            lb_S2_VeryBestDriver.Content = "";
            lb_S3_VeryBest.Content = "";
            lb_S3_VeryBestDriver.Content = "";
            lb_PersonalTimeDiff.Content = "";
            lb_S1_YourVeryBestDiff.Content = "";
            lb_S2_YourVeryBestDiff.Content = "";
            lb_S3_YourVeryBestDiff.Content = "";
            lb_YourBestLapTime.Content = "";
            lb_S1_YourVeryBest.Content = "";
            lb_S2_YourVeryBest.Content = "";
            lb_S3_YourVeryBest.Content = "";
            lb_PersonalBest.Content = "";
            lb_HYourBestLapTime.Content = "";
            lb_S1_HYourVeryBest.Content = "";
            lb_S2_HYourVeryBest.Content = "";
            lb_S3_HYourVeryBest.Content = "";
            lb_FriendBest.Content = "";
            lb_FriendBestLapTime.Content = "";
            lb_S1_FriendVeryBest.Content = "";
            lb_S2_FriendVeryBest.Content = "";
            lb_S3_FriendVeryBest.Content = "";


            // Blanks the eight general-purpose labels lb_temp0 to lb_temp7 so they start with no
            // visible text.
            lb_temp0.Content = "";
            lb_temp1.Content = "";
            lb_temp2.Content = "";
            lb_temp3.Content = "";
            lb_temp4.Content = "";
            lb_temp5.Content = "";
            lb_temp6.Content = "";
            lb_temp7.Content = "";

            lb_Telemetry1_label1.Content = "";
            lb_Telemetry1_label2.Content = "";

            // Creates a single yellow line with no point markers (geometry None, size 0), straight
            // segments (LineSmoothness 0) and a transparent fill. Its five sample values are
            // removed a few lines below, so only the styling survives.
            SeriesCollection SeriesCollectionEnginePower1 = new SeriesCollection {
                new LiveCharts.Wpf.LineSeries { Title = "Engine Power", Stroke = System.Windows.Media.Brushes.Yellow, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 3, PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 780,790,795,889,800 } }
                };

            SeriesCollectionEnginePower = SeriesCollectionEnginePower1;
            // Turns off animations for this chart, so newly added values are drawn at once instead
            // of being animated between frames.
            myChartEnginePower.DisableAnimations = true;
            // Removes the sample points while keeping the series object. Code that adds to
            // SeriesCollectionEnginePower[0].Values therefore starts from an empty line. The Count
            // guard only skips Clear when the series is already empty.
            if (SeriesCollectionEnginePower[0].Values.Count > 0)
            {
                SeriesCollectionEnginePower[0].Values.Clear();
            }

            // Built the same way as the engine power chart, but this collection is not emptied.
            // Its five sample values 80, 90, 95, 89 and 120 stay in the series after construction.
            SeriesCollection SeriesCollectionEngineTemp1 = new SeriesCollection {
                new LiveCharts.Wpf.LineSeries { Title = "Engine Temp", Stroke = System.Windows.Media.Brushes.Yellow, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 3, PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 80,90,95,89,120 } }
                };

            SeriesCollectionEngineTemp = SeriesCollectionEngineTemp1;
            myChartEngineTemp.DisableAnimations = true;


            // FUEL
            
            SeriesCollection SeriesCollectionFuel1 = new SeriesCollection
            {
                new LineSeries
                {
                    // The fuel line draws grey point markers of size 10. Its fill is a green
                    // SolidColorBrush at opacity 0.4, so the area under the line is shaded while
                    // gridlines still show through.
                    Title = "Fuel Consumption",
                    Stroke = System.Windows.Media.Brushes.LightGreen,
                    StrokeThickness = 3,
                    PointForeground = System.Windows.Media.Brushes.Gray,
                    PointGeometrySize = 10,
                    Fill=new SolidColorBrush
                    {
                        Color = System.Windows.Media.Color.FromRgb(55,189,99),
                        Opacity=0.4
                    },
                    Values = new ChartValues<double> { 1.40,1.60,1.40,1.50,1.80}
                }

        };

            SeriesCollectionFuel = SeriesCollectionFuel1;

            // Formats values with at least one and at most two decimals. For example 1.456 gives
            // "1.46", 1.4 gives "1.4" and 2 gives "2.0".
            YFormatter = value => value.ToString("0.0#");
            // Formats values as whole numbers with no decimals. For example 3.7 gives "4" and 12
            // gives "12".
            XFormatterLap = value => value.ToString("0");

            myChartFuel.DisableAnimations = true;

            // Empties the only fuel series, so the fuel chart starts blank but keeps its title,
            // colours and markers.
            if (SeriesCollectionFuel[0].Values.Count > 0)
            {
                SeriesCollectionFuel[0].Values.Clear();
            }


            // The four series are ordered Rear Left, Rear Right, Front Left, Front Right, which is
            // indices 0 to 3. This differs from the tyre temperature chart below, which starts
            // with Front Left, so wheel data must be matched to the index order of the collection
            // it goes into.
            SeriesCollection SeriesCollectionTelemetry1_1 = new SeriesCollection {
                new LiveCharts.Wpf.LineSeries { Title = "Rear Left", Stroke = System.Windows.Media.Brushes.Green, Fill = System.Windows.Media.Brushes.Transparent,PointForeground=System.Windows.Media.Brushes.Green, StrokeThickness = 2,  Values = new ChartValues<double> { 4, 48, 45, 22, 12 } },
                new LiveCharts.Wpf.LineSeries { Title = "Rear Right",   Stroke = System.Windows.Media.Brushes.LightGreen, Fill = System.Windows.Media.Brushes.Transparent,PointForeground=System.Windows.Media.Brushes.LightGreen, StrokeThickness = 2, Values = new ChartValues<double> { 6,57,13,24,26 } },
                new LiveCharts.Wpf.LineSeries { Title = "Front Left",   Stroke = System.Windows.Media.Brushes.CornflowerBlue, Fill = System.Windows.Media.Brushes.Transparent,PointForeground=System.Windows.Media.Brushes.CornflowerBlue, StrokeThickness = 2, Values = new ChartValues<double> { 6,10,43,44,26 } },
                new LiveCharts.Wpf.LineSeries { Title = "Front Right",   Stroke = System.Windows.Media.Brushes.LightBlue, Fill = System.Windows.Media.Brushes.Transparent,PointForeground=System.Windows.Media.Brushes.LightBlue, StrokeThickness = 2, Values = new ChartValues<double> { 6,77,33,14,6 } }
                };

            SeriesCollectionTelemetry1 = SeriesCollectionTelemetry1_1;
            myTelemetry1.DisableAnimations = true;
            // Each of the four series is emptied by index. All four indices 0 to 3 exist because
            // the collection above was built with exactly four series.
            if (SeriesCollectionTelemetry1[0].Values.Count > 0)
            {
                SeriesCollectionTelemetry1[0].Values.Clear();
            }
            if (SeriesCollectionTelemetry1[1].Values.Count > 0)
            {
                SeriesCollectionTelemetry1[1].Values.Clear();
            }
            if (SeriesCollectionTelemetry1[2].Values.Count > 0)
            {
                SeriesCollectionTelemetry1[2].Values.Clear();
            }
            if (SeriesCollectionTelemetry1[3].Values.Count > 0)
            {
                SeriesCollectionTelemetry1[3].Values.Clear();
            }

            // Both series set ScalesYAt=0, so App and Brake share the first Y axis and are drawn
            // against the same scale. This collection is not emptied here, so its seven sample
            // points per series remain.
            SeriesCollection SeriesCollectionTelemetry3_2 = new SeriesCollection {
            new LiveCharts.Wpf.LineSeries { Title = "App", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.Yellow, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 1,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 8000, 8400,88,120,140,160,125}  },
            new LiveCharts.Wpf.LineSeries { Title = "Brake", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.Red, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 1,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 120,60,360,-0.04,0.1,-0.1,0.02 } }
                    };

            SeriesCollectionTelemetry3 = SeriesCollectionTelemetry3_2;
            myTelemetry3.DisableAnimations = true;

          


            // Builds eight scatter series, one per gear, where series index n has title n+1: index
            // 0 is titled "1" and index 7 is titled "8". Because MinPointShapeDiameter and
            // MaxPointShapeDiameter are both 4, every point is drawn at diameter 4 whatever its
            // weight. Each series starts with an empty ChartValues of ScatterPoint, so no clearing
            // is needed.
            SeriesCollectionTelemetryEPMGear = new SeriesCollection {
            new LiveCharts.Wpf.ScatterSeries{Title = "1", Values = new LiveCharts.ChartValues<ScatterPoint>{}, MinPointShapeDiameter = 4, MaxPointShapeDiameter = 4, Fill = System.Windows.Media.Brushes.CornflowerBlue},
            new LiveCharts.Wpf.ScatterSeries{Title = "2", Values = new LiveCharts.ChartValues<ScatterPoint>{}, MinPointShapeDiameter = 4, MaxPointShapeDiameter = 4, Fill = System.Windows.Media.Brushes.LightBlue},
            new LiveCharts.Wpf.ScatterSeries{Title = "3", Values = new LiveCharts.ChartValues<ScatterPoint>{}, MinPointShapeDiameter = 4, MaxPointShapeDiameter = 4, Fill = System.Windows.Media.Brushes.Green},
            new LiveCharts.Wpf.ScatterSeries{Title = "4", Values = new LiveCharts.ChartValues<ScatterPoint>{}, MinPointShapeDiameter = 4, MaxPointShapeDiameter = 4, Fill = System.Windows.Media.Brushes.LightGreen},
            new LiveCharts.Wpf.ScatterSeries{Title = "5", Values = new LiveCharts.ChartValues<ScatterPoint>{}, MinPointShapeDiameter = 4, MaxPointShapeDiameter = 4, Fill = System.Windows.Media.Brushes.Yellow},
            new LiveCharts.Wpf.ScatterSeries{Title = "6", Values = new LiveCharts.ChartValues<ScatterPoint>{}, MinPointShapeDiameter = 4, MaxPointShapeDiameter = 4, Fill = System.Windows.Media.Brushes.Orange},
            new LiveCharts.Wpf.ScatterSeries{Title = "7", Values = new LiveCharts.ChartValues<ScatterPoint>{}, MinPointShapeDiameter = 4, MaxPointShapeDiameter = 4, Fill = System.Windows.Media.Brushes.OrangeRed},
            new LiveCharts.Wpf.ScatterSeries{Title = "8", Values = new LiveCharts.ChartValues<ScatterPoint>{}, MinPointShapeDiameter = 4, MaxPointShapeDiameter = 4, Fill = System.Windows.Media.Brushes.Red}
            };
                    

            myTelemetryEPMGear.DisableAnimations = true;
            // Unlike the other charts, this collection is assigned straight to the control's
            // Series property. It takes effect without a binding from the XAML.
            myTelemetryEPMGear.Series = SeriesCollectionTelemetryEPMGear;



            // The tyre temperature series are ordered Front Left, Front Right, Rear Left, Rear
            // Right, which is indices 0 to 3. This is the reverse grouping of
            // SeriesCollectionTelemetry1 above.
            SeriesCollection SeriesCollectionTyreTemp1 = new SeriesCollection {
                new LiveCharts.Wpf.LineSeries { Title = "Front Left", Stroke = System.Windows.Media.Brushes.CornflowerBlue, Fill = System.Windows.Media.Brushes.Transparent,PointForeground=System.Windows.Media.Brushes.CornflowerBlue, StrokeThickness = 2,  Values = new ChartValues<double> { 6,10,43,44,26 } },
                new LiveCharts.Wpf.LineSeries { Title = "Front Right",   Stroke = System.Windows.Media.Brushes.LightBlue, Fill = System.Windows.Media.Brushes.Transparent,PointForeground=System.Windows.Media.Brushes.LightBlue, StrokeThickness = 2, Values = new ChartValues<double> { 6,77,33,14,6 } },
                new LiveCharts.Wpf.LineSeries { Title = "Rear Left",   Stroke = System.Windows.Media.Brushes.Green, Fill = System.Windows.Media.Brushes.Transparent,PointForeground=System.Windows.Media.Brushes.Green, StrokeThickness = 2, Values = new ChartValues<double> { 4,48,45,22,12 } },
                new LiveCharts.Wpf.LineSeries { Title = "Rear Right",   Stroke = System.Windows.Media.Brushes.LightGreen, Fill = System.Windows.Media.Brushes.Transparent,PointForeground=System.Windows.Media.Brushes.LightGreen, StrokeThickness = 2, Values = new ChartValues<double> { 6,57,13,24,26 } }
                };

            SeriesCollectionTyreTemp = SeriesCollectionTyreTemp1;
            myChartTyreTemp.DisableAnimations = true;
            // Empties all four tyre temperature series by index, so the chart starts with its
            // legend and colours but no points.
            if (SeriesCollectionTyreTemp[0].Values.Count > 0)
            {
                SeriesCollectionTyreTemp[0].Values.Clear();
            }
            if (SeriesCollectionTyreTemp[1].Values.Count > 0)
            {
                SeriesCollectionTyreTemp[1].Values.Clear();
            }
            if (SeriesCollectionTyreTemp[2].Values.Count > 0)
            {
                SeriesCollectionTyreTemp[2].Values.Clear();
            }
            if (SeriesCollectionTyreTemp[3].Values.Count > 0)
            {
                SeriesCollectionTyreTemp[3].Values.Clear();
            }

            // Six compound series in index order: 0 Hard, 1 Medium, 2 Soft, 3 SuperSoft, 4 Inter,
            // 5 Wet. Medium uses stroke thickness 3 and Hard uses 2. The last three leave
            // StrokeThickness at the library default, and the Inter and Wet colours are built from
            // ARGB bytes rather than named brushes.
            SeriesCollection SeriesCollectionTyreWear1 = new SeriesCollection {
                new LiveCharts.Wpf.LineSeries { Title = "Hard", Stroke = System.Windows.Media.Brushes.White, Fill = System.Windows.Media.Brushes.Transparent, PointForeground=System.Windows.Media.Brushes.White,StrokeThickness = 2,  Values = new ChartValues<double> { 4,48,45,22,12 } },
                new LiveCharts.Wpf.LineSeries { Title = "Medium",   Stroke = System.Windows.Media.Brushes.Yellow, Fill = System.Windows.Media.Brushes.Transparent,PointForeground=System.Windows.Media.Brushes.Yellow, StrokeThickness = 3, Values = new ChartValues<double> { 6,57,13,24,26 } },
                new LiveCharts.Wpf.LineSeries { Title = "Soft",   Stroke = System.Windows.Media.Brushes.Red,PointForeground=System.Windows.Media.Brushes.Red, Fill = System.Windows.Media.Brushes.Transparent,  Values = new ChartValues<double> { 6,10,43,44,26 } },
                new LiveCharts.Wpf.LineSeries { Title = "SuperSoft",   Stroke = System.Windows.Media.Brushes.Purple,PointForeground=System.Windows.Media.Brushes.Purple, Fill = System.Windows.Media.Brushes.Transparent, Values = new ChartValues<double> { 6,10,43,44,26 } },
                new LiveCharts.Wpf.LineSeries { Title = "Inter",   Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF,0x82,0xBC,0x5D)),PointForeground=new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF,0x82,0xBC,0x5D)), Fill = System.Windows.Media.Brushes.Transparent, Values = new ChartValues<double> { 6,10,43,44,26 } },
                new LiveCharts.Wpf.LineSeries { Title = "Wet",   Stroke = new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF,0x11,0x93,0xFF)),PointForeground=new SolidColorBrush(System.Windows.Media.Color.FromArgb(0xFF,0x11,0x93,0xFF)), Fill = System.Windows.Media.Brushes.Transparent, Values = new ChartValues<double> { 6,10,43,44,26 } }
                };

            SeriesCollectionTyreWear = SeriesCollectionTyreWear1;
            myChartTyreWear.DisableAnimations = true;
            // Empties all six compound series, indices 0 to 5, which matches the six series
            // created above.
            if (SeriesCollectionTyreWear[0].Values.Count > 0)
            {
                SeriesCollectionTyreWear[0].Values.Clear();
            }
            if (SeriesCollectionTyreWear[1].Values.Count > 0)
            {
                SeriesCollectionTyreWear[1].Values.Clear();
            }
            if (SeriesCollectionTyreWear[2].Values.Count > 0)
            {
                SeriesCollectionTyreWear[2].Values.Clear();
            }
            if (SeriesCollectionTyreWear[3].Values.Count > 0)
            {
                SeriesCollectionTyreWear[3].Values.Clear();
            }
            if (SeriesCollectionTyreWear[4].Values.Count > 0)
            {
                SeriesCollectionTyreWear[4].Values.Clear();
            }
            if (SeriesCollectionTyreWear[5].Values.Count > 0)
            {
                SeriesCollectionTyreWear[5].Values.Clear();
            }

            

            // Each of the four wheel histograms, FL, FR, RL and RR, gets its own collection with a
            // single ColumnSeries. None of these is emptied here, so each keeps its nine sample
            // columns.
            SeriesCollection SeriesCollectionHistogramFL_1 = new SeriesCollection {
            new LiveCharts.Wpf.ColumnSeries { Title = "FL", Fill = System.Windows.Media.Brushes.CornflowerBlue, Values = new ChartValues<double> { 10,20,50,39,150,70,40,8,5 } }
                    };

            SeriesCollectionHistogramFL = SeriesCollectionHistogramFL_1;

            SeriesCollection SeriesCollectionHistogramFR_1 = new SeriesCollection {
            new LiveCharts.Wpf.ColumnSeries { Title = "FR", Fill = System.Windows.Media.Brushes.LightBlue, Values = new ChartValues<double> { 10,20,50,39,150,70,40,8,5 } }
                    };

            SeriesCollectionHistogramFR = SeriesCollectionHistogramFR_1;
            SeriesCollection SeriesCollectionHistogramRL_1 = new SeriesCollection {
            new LiveCharts.Wpf.ColumnSeries { Title = "RL", Fill = System.Windows.Media.Brushes.Green, Values = new ChartValues<double> { 10,20,50,39,150,70,40,8,5 } }
                    };
            SeriesCollectionHistogramRL = SeriesCollectionHistogramRL_1;
            SeriesCollection SeriesCollectionHistogramRR_1 = new SeriesCollection {
                new LiveCharts.Wpf.ColumnSeries { Title = "RR", Fill = System.Windows.Media.Brushes.LightGreen, Values = new ChartValues<double> { 10,20,50,39,150,70,40,8,5 } }
                        };
            SeriesCollectionHistogramRR = SeriesCollectionHistogramRR_1;



            // Ten X-axis labels. Their spacing is uneven: steps of 15 up to 60, steps of 30 from
            // 60 to 180, then one step to 360.
            LabelsX = new[] { "0", "15", "30", "45", "60", "90", "120", "150", "180", "360" };
            // Uses the "N" number format and appends "C". With a culture such as en-US, 12.5
            // becomes "12.50C" and 1234.5 becomes "1,234.50C". Group and decimal separators follow
            // the current culture.
            Formatter = value => value.ToString("N") + "C";

            // Index 0 is the Rival line and index 1 the Personal line. Both share the first Y axis
            // and use straight segments with no point markers.
            SeriesCollection SeriesCollectionRivalComparison_1 = new SeriesCollection {
            new LiveCharts.Wpf.LineSeries { Title = "Rival", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.Yellow, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 1,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 8000, 8400,88,120,140,160,125}  },
            new LiveCharts.Wpf.LineSeries { Title = "Personal", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.LightBlue, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 1,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 700, 400,188,320,40,60,25 } }
                    };

            SeriesCollectionRivalComparison = SeriesCollectionRivalComparison_1;
            // Starts the rival comparison X labels with a single "0" entry, and both rival series
            // are emptied right after.
            xLabelRival = new[] { "0" };
            if (SeriesCollectionRivalComparison[0].Values.Count > 0)
            {
                SeriesCollectionRivalComparison[0].Values.Clear();
            }
            if (SeriesCollectionRivalComparison[1].Values.Count > 0)
            {
                SeriesCollectionRivalComparison[1].Values.Clear();
            }




            // Six wear series, one per power-unit component, all on Y axis 0 with stroke thickness
            // 3. They are not emptied here, so their seven sample values per series remain.
            SeriesCollection SeriesCollectionCareerHistory_1 = new SeriesCollection {
                new LiveCharts.Wpf.LineSeries { Title = "ICE Wear", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.DarkOrange, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 3,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 8000, 8400,88,120,140,160,125}  },
                new LiveCharts.Wpf.LineSeries { Title = "MGU-K Wear", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.Red, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 3,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 800, 840,88,120,140,1600,125} },
                new LiveCharts.Wpf.LineSeries { Title = "MGU-H Wear", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.Yellow, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 3,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 8000, 8400,88,120,140,160,125}  },
                new LiveCharts.Wpf.LineSeries { Title = "ES Wear", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.CornflowerBlue, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 3,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 800, 840,88,120,140,1600,125}  },
                new LiveCharts.Wpf.LineSeries { Title = "TC Wear", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.LightGreen, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 3,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 8000, 8400,88,120,140,160,125}  },
                new LiveCharts.Wpf.LineSeries { Title = "CE Wear", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.Pink, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 3,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 80, 84,8,12,140,160,425}  }
                };

            SeriesCollectionCareerHistory = SeriesCollectionCareerHistory_1;
            // This is the only chart in the constructor whose animations are explicitly switched
            // on rather than off.
            chart_CareerHistory.DisableAnimations = false;


            // Track and air temperature lines use diamond markers of size 6. LineSmoothness 1
            // draws them as fully smoothed curves rather than the straight segments used by the
            // telemetry charts.
            SeriesCollection SeriesCollectionRacePrepWeatherInfo1_1 = new SeriesCollection {
            new LiveCharts.Wpf.LineSeries { Title = "Track Temperature", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.Orange, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 3,PointGeometry = DefaultGeometries.Diamond,PointGeometrySize=6,LineSmoothness=1, Values = new ChartValues<double> { 33, 35,36,36,35,41,39,35,34}  },
            new LiveCharts.Wpf.LineSeries { Title = "Air Temperature", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.Yellow, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 3,PointGeometry = DefaultGeometries.Diamond,PointGeometrySize=6,LineSmoothness=1, Values = new ChartValues<double> { 23, 25,26,26,20,31,29,28,27}  },
            };

            SeriesCollectionRacePrepWeatherInfo1 = SeriesCollectionRacePrepWeatherInfo1_1;
            

            // The rain line uses circle markers to set it apart from the diamond-marked
            // temperature lines.
            SeriesCollection SeriesCollectionRacePrepWeatherInfo2_1 = new SeriesCollection {
            new LiveCharts.Wpf.LineSeries { Title = "Rain", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.CornflowerBlue, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 3,PointGeometry = DefaultGeometries.Circle,PointGeometrySize=6,LineSmoothness=1, Values = new ChartValues<double> { 40, 60,55,90,20,0,15,20,15}  }
                };

            SeriesCollectionRacePrepWeatherInfo2 = SeriesCollectionRacePrepWeatherInfo2_1;



            // The second race panel gets its own collections built the same way. Separate
            // SeriesCollection and ChartValues objects mean data added to one race panel does not
            // appear in the other.
            SeriesCollection SeriesCollectionRace2PrepWeatherInfo1_1 = new SeriesCollection {
            new LiveCharts.Wpf.LineSeries { Title = "Track Temperature", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.Orange, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 3,PointGeometry = DefaultGeometries.Diamond,PointGeometrySize=6,LineSmoothness=1, Values = new ChartValues<double> { 33, 35,36,36,35,41,39,35,34}  },
            new LiveCharts.Wpf.LineSeries { Title = "Air Temperature", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.Yellow, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 3,PointGeometry = DefaultGeometries.Diamond,PointGeometrySize=6,LineSmoothness=1, Values = new ChartValues<double> { 23, 25,26,26,20,31,29,28,27}  }
            };

            SeriesCollectionRace2PrepWeatherInfo1 = SeriesCollectionRace2PrepWeatherInfo1_1;


            SeriesCollection SeriesCollectionRace2PrepWeatherInfo2_1 = new SeriesCollection {
            new LiveCharts.Wpf.LineSeries { Title = "Rain", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.CornflowerBlue, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 3,PointGeometry = DefaultGeometries.Circle,PointGeometrySize=6,LineSmoothness=1, Values = new ChartValues<double> { 40, 60,55,90,20,0,15,20,15}  }
                };

            SeriesCollectionRace2PrepWeatherInfo2 = SeriesCollectionRace2PrepWeatherInfo2_1;


            // Clears all three weather series of the first race and all three of the second, so
            // both weather panels start empty but keep their styling.
            if (SeriesCollectionRacePrepWeatherInfo1[0].Values.Count > 0)
            {
                SeriesCollectionRacePrepWeatherInfo1[0].Values.Clear();
            }
            if (SeriesCollectionRacePrepWeatherInfo1[1].Values.Count > 0)
            {
                SeriesCollectionRacePrepWeatherInfo1[1].Values.Clear();
            }
            if (SeriesCollectionRacePrepWeatherInfo2[0].Values.Count > 0)
            {
                SeriesCollectionRacePrepWeatherInfo2[0].Values.Clear();
            }

            if (SeriesCollectionRace2PrepWeatherInfo1[0].Values.Count > 0)
            {
                SeriesCollectionRace2PrepWeatherInfo1[0].Values.Clear();
            }
            if (SeriesCollectionRace2PrepWeatherInfo1[1].Values.Count > 0)
            {
                SeriesCollectionRace2PrepWeatherInfo1[1].Values.Clear();
            }
            if (SeriesCollectionRace2PrepWeatherInfo2[0].Values.Count > 0)
            {
                SeriesCollectionRace2PrepWeatherInfo2[0].Values.Clear();
            }

            myTelemetry3.DisableAnimations = true;

            // Each machine chart (GPU usage, GPU power, CPU usage and FPS) has two series: index 0
            // suffixed "1" in CornflowerBlue and index 1 suffixed "2" in Red.
            SeriesCollection SeriesCollectionGPUUsage1 = new SeriesCollection {
                new LiveCharts.Wpf.LineSeries { Title = "GPU Usage 1", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.CornflowerBlue, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 2,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 40, 34,28,72,65,65,25}  },
                new LiveCharts.Wpf.LineSeries { Title = "GPU Usage 2", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.Red, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 2,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 80, 84,88,12,14,16,15}  }
                };

            SeriesCollectionGPUUsage = SeriesCollectionGPUUsage1;


            SeriesCollection SeriesCollectionGPUPower1 = new SeriesCollection {
                new LiveCharts.Wpf.LineSeries { Title = "GPU Power 1", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.CornflowerBlue, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 2,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 40, 34,28,72,65,65,25}  },
                new LiveCharts.Wpf.LineSeries { Title = "GPU Power 2", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.Red, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 2,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 80, 84,88,12,14,16,15}  }
                };

            SeriesCollectionGPUPower = SeriesCollectionGPUPower1;


            SeriesCollection SeriesCollectionCPUUsage1 = new SeriesCollection {
                new LiveCharts.Wpf.LineSeries { Title = "CPU Usage 1", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.CornflowerBlue, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 2,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 40, 34,28,72,65,65,25}  },
                new LiveCharts.Wpf.LineSeries { Title = "CPU Usage 2", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.Red, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 2,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 80, 84,88,12,14,16,15}  }
                };

            SeriesCollectionCPUUsage = SeriesCollectionCPUUsage1;

            SeriesCollection SeriesCollectionFPS1 = new SeriesCollection {
                new LiveCharts.Wpf.LineSeries { Title = "FPS 1", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.CornflowerBlue, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 2,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 40, 34,28,72,65,65,25}  },
                new LiveCharts.Wpf.LineSeries { Title = "FPS 2", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.Red, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 2,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 80, 84,88,12,14,16,15}  }
                };

            SeriesCollectionFPS = SeriesCollectionFPS1;

            // The temperature chart has four series: index 0 GPU Temp 1, index 1 GPU Temp 2, index
            // 2 GPU Temp Hotspot 1 and index 3 GPU Temp Hotspot 2.
            SeriesCollection SeriesCollectionTempFan1 = new SeriesCollection {
                new LiveCharts.Wpf.LineSeries { Title = "GPU Temp 1", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.CornflowerBlue, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 2,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 40, 34,28,72,65,65,25}  },
                new LiveCharts.Wpf.LineSeries { Title = "GPU Temp 2", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.Red, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 2,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 80, 84,88,12,14,16,15}  },
                new LiveCharts.Wpf.LineSeries { Title = "GPU Temp Hotspot 1", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.LightBlue, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 2,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 40, 34,28,72,65,65,25}  },
                new LiveCharts.Wpf.LineSeries { Title = "GPU Temp Hotspot 2", ScalesYAt=0 , Stroke = System.Windows.Media.Brushes.Pink, Fill = System.Windows.Media.Brushes.Transparent, StrokeThickness = 2,PointGeometry = DefaultGeometries.None,PointGeometrySize=0,LineSmoothness=0, Values = new ChartValues<double> { 80, 84,88,12,14,16,15}  }
                };

            SeriesCollectionTempFan = SeriesCollectionTempFan1;



            // Turns off animations on all five machine charts.
            chart_CPUUsage.DisableAnimations = true;
            chart_FPS.DisableAnimations = true;
            chart_GPUUsage.DisableAnimations = true;
            chart_GPUPower.DisableAnimations = true;
            chart_TempFan.DisableAnimations = true;



            // Clears index 0 of the four two-series charts first and index 1 afterwards. After
            // both passes all eight of those series are empty.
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

            // Empties the four GPU temperature series, indices 0 to 3. This is the last step of
            // construction, after which every machine chart shows its legend but no points.
            if (SeriesCollectionTempFan[0].Values.Count > 0)
            {
                SeriesCollectionTempFan[0].Values.Clear();
            }
            if (SeriesCollectionTempFan[1].Values.Count > 0)
            {
                SeriesCollectionTempFan[1].Values.Clear();
            }
            if (SeriesCollectionTempFan[2].Values.Count > 0)
            {
                SeriesCollectionTempFan[2].Values.Clear();
            }
            if (SeriesCollectionTempFan[3].Values.Count > 0)
            {
                SeriesCollectionTempFan[3].Values.Clear();
            }
        }
    }
}
